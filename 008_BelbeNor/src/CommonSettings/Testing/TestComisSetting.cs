/*
 * Stores the commission, slippage and repo options used in testing as bindable properties; each
 * setter raises PropertyChanged only on a real change. Doubles are compared against the tolerance
 * CfgBelbeNor.MyEpsilon, while ints and bools use exact comparison. GetObjectData and the
 * SerializationInfo constructor use one key per property, and MainSettingsModel keeps an instance
 * of this class as its ComisTestSetting section.
 */
using System;
using BelbeNor.Config;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Testing
{
    [Serializable]
    public class TestComisSetting : ViewModelBase, ISerializable
    {
        private bool _useTestComiss;
        public bool UseTestComiss
        {
            get => _useTestComiss;
            set
            {
                if (_useTestComiss != value)
                {
                    _useTestComiss = value;
                    // The property name is passed as a string literal. Renaming the property
                    // without this string leaves bindings listening for the old name.
                    RaisePropertyChanged("UseTestComiss");
                }
            }
        }

        private double _comissOneContract;
        public double ComissOneContract
        {
            get => _comissOneContract;
            set
            {
                // If the new value is within MyEpsilon of the stored one, the field keeps its old
                // value and no event fires. A series of tiny adjustments, each below the
                // tolerance, therefore never moves the value.
                if (Math.Abs(_comissOneContract - value) > CfgBelbeNor.MyEpsilon)
                {
                    _comissOneContract = value;
                    RaisePropertyChanged("ComissOneContract");
                }
            }
        }

        private int _accuracyComissOneContract;

        public int AccuracyComissOneContract
        {
            get => _accuracyComissOneContract;
            set
            {
                if (_accuracyComissOneContract != value)
                {
                    _accuracyComissOneContract = value;
                    RaisePropertyChanged("AccuracyComissOneContract");
                }
            }
        }

        private bool _usePrivateComis;
        public bool UsePrivateComis
        {
            get => _usePrivateComis;
            set
            {
                if (_usePrivateComis != value)
                {
                    _usePrivateComis = value;
                    RaisePropertyChanged("UsePrivateComis");
                }
            }
        }

        private bool _usePrivateSliping;
        public bool UsePrivateSliping
        {
            get => _usePrivateSliping;
            set
            {
                if (_usePrivateSliping != value)
                {
                    _usePrivateSliping = value;
                    RaisePropertyChanged("UsePrivateSliping");
                }
            }
        }

        private bool _isPercentComis;
        public bool IsPercentComis
        {
            get => _isPercentComis;
            set
            {
                if (_isPercentComis != value)
                {
                    _isPercentComis = value;
                    RaisePropertyChanged("IsPercentComis");
                }
            }
        }

        private bool _useTestSlippage;
        public bool UseTestSlippage
        {
            get => _useTestSlippage;
            set
            {
                if (_useTestSlippage != value)
                {
                    _useTestSlippage = value;
                    RaisePropertyChanged("UseTestSlippage");
                }
            }
        }

        private int _slippage;
        public int Slippage
        {
            get => _slippage;
            set
            {
                if (_slippage != value)
                {
                    _slippage = value;
                    RaisePropertyChanged("Slippage");
                }
            }
        }

        private bool _isUseRepo;
        public bool IsUseRepo
        {
            get => _isUseRepo;
            set
            {
                if (_isUseRepo != value)
                {
                    _isUseRepo = value;
                    RaisePropertyChanged("IsUseRepo");
                }
            }
        }

        private bool _isUseLockSymbol;
        public bool IsUseLockSymbol
        {
            get => _isUseLockSymbol;
            set
            {
                if (_isUseLockSymbol != value)
                {
                    _isUseLockSymbol = value;
                    RaisePropertyChanged("IsUseLockSymbol");
                }
            }
        }

        private double _repoRate;
        public double RepoRate
        {
            get => _repoRate;
            set
            {
                // Same tolerance rule as ComissOneContract.
                if (Math.Abs(_repoRate - value) > CfgBelbeNor.MyEpsilon)
                {
                    _repoRate = value;
                    RaisePropertyChanged("RepoRate");
                }
            }
        }

        /// <summary>
        /// All flags start false and all numbers start at zero.
        /// </summary>
        public TestComisSetting() { }

        /// <summary>
        /// Every key must be present; a missing one makes SerializationInfo throw, and the object
        /// is not built.
        /// </summary>
        public TestComisSetting(SerializationInfo info, StreamingContext context)
        {
            UseTestComiss = info.GetBoolean(nameof(UseTestComiss));
            // This value is stored under the key "KomissOneContract", not its property name. This
            // key must stay identical to the one in GetObjectData, or existing saved data stops
            // loading.
            ComissOneContract = info.GetDouble("KomissOneContract");
            UsePrivateComis = info.GetBoolean(nameof(UsePrivateComis));
            UsePrivateSliping = info.GetBoolean(nameof(UsePrivateSliping));
            IsPercentComis = info.GetBoolean(nameof(IsPercentComis));
            UseTestSlippage = info.GetBoolean(nameof(UseTestSlippage));
            Slippage = info.GetInt32(nameof(Slippage));
            AccuracyComissOneContract = info.GetInt32(nameof(AccuracyComissOneContract));
            IsUseRepo = info.GetBoolean(nameof(IsUseRepo));
            IsUseLockSymbol = info.GetBoolean(nameof(IsUseLockSymbol));
            // The field starts at 0.0 and the setter applies the tolerance. A saved RepoRate (or
            // ComissOneContract) whose magnitude is below MyEpsilon is therefore not applied and
            // stays 0.
            RepoRate = info.GetDouble(nameof(RepoRate));
        }
        /// <summary>
        /// Writes all eleven values. Each key here must match the one read in the constructor
        /// above.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(UseTestComiss), UseTestComiss);
            info.AddValue("KomissOneContract", ComissOneContract);
            info.AddValue(nameof(UsePrivateComis), UsePrivateComis);
            info.AddValue(nameof(UsePrivateSliping), UsePrivateSliping);
            info.AddValue(nameof(IsPercentComis), IsPercentComis);
            info.AddValue(nameof(UseTestSlippage), UseTestSlippage);
            info.AddValue(nameof(Slippage), Slippage);
            info.AddValue(nameof(AccuracyComissOneContract), AccuracyComissOneContract);
            info.AddValue(nameof(IsUseRepo), IsUseRepo);
            info.AddValue(nameof(IsUseLockSymbol), IsUseLockSymbol);
            info.AddValue(nameof(RepoRate), RepoRate);
        }
    }
}

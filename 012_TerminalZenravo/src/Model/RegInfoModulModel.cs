/*
 * Holds the license details of one product module: product type, plan, version, license end date,
 * update end date and a demo-order flag. Every setter except TypeTarif's compares the new value
 * with the stored one. Only on a change does it store the value and call RaisePropertyChanged from
 * BelbeNor.ViewModelBase, passing the name through nameof so it stays in step with renames.
 */
using System;

namespace TerminalZenravo.Model
{
    /// <summary>
    /// информация о лицензии аккаунта
    /// </summary>
    class RegInfoModulModel : BelbeNor.ViewModelBase
    {
        private string _typeProduct;

        public string TypeProduct
        {
            get => _typeProduct;
            set
            {
                // String != compares by value, so assigning equal text raises nothing, while null
                // and an empty string count as different values.
                if (_typeProduct != value)
                {
                    _typeProduct = value;
                    RaisePropertyChanged(nameof(TypeProduct));
                }
            }
        }

        private BelbeNor.EnumPlans _typeTarif;

        public BelbeNor.EnumPlans TypeTarif
        {
            get => _typeTarif;
            set
            {
                // The enum comparison is by underlying value, so assigning the same plan again
                // leaves the field untouched.
                if (_typeTarif != value)
                {
                    _typeTarif = value;
                }
            }
        }

        private string _version;
        public string Version
        {
            get => _version;
            set
            {
                if (_version != value)
                {
                    _version = value;
                    RaisePropertyChanged(nameof(Version));
                }
            }
        }

        private DateTime _dateLicenseEnd;
        public DateTime DateLicenseEnd
        {
            get => _dateLicenseEnd;
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a value with the same
                // ticks but a different Kind counts as unchanged and raises nothing.
                if (_dateLicenseEnd != value)
                {
                    _dateLicenseEnd = value;
                    RaisePropertyChanged(nameof(DateLicenseEnd));
                }
            }
        }

        private DateTime _dateEndUpdate;
        public DateTime DateEndUpdate
        {
            get => _dateEndUpdate;
            set
            {
                if (_dateEndUpdate != value)
                {
                    _dateEndUpdate = value;
                    RaisePropertyChanged(nameof(DateEndUpdate));
                }
            }
        }

        private bool _isOrderDemo;
        public bool IsOrderDemo
        {
            get => _isOrderDemo;
            set
            {
                if (_isOrderDemo != value)
                {
                    _isOrderDemo = value;
                    RaisePropertyChanged(nameof(IsOrderDemo));
                }
            }
        }
    }
}

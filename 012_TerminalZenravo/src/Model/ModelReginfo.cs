/*
 * Groups one registration record with a list of module license entries. Both getters create an
 * empty instance on first read, so reading either property never yields null.
 */
using BelbeNor;
using System.Collections.ObjectModel;

namespace TerminalZenravo.Model
{
    internal class RegModel
    {
        private RegistrationInfoModel _registrationInfo;
        public RegistrationInfoModel RegistrationInfo
        {
            // If a setter stored null, the next read builds a fresh RegistrationInfoModel in its
            // place instead of returning null.
            get { return _registrationInfo ?? (_registrationInfo = new RegistrationInfoModel()); }
            set
            {
                if (_registrationInfo != value)
                {
                    _registrationInfo = value;
                }
            }
        }

        private ObservableCollection<RegInfoModulModel> _regInfoModul;
        public ObservableCollection<RegInfoModulModel> RegInfoModul
        {
            get { return _regInfoModul ?? (_regInfoModul = new ObservableCollection<RegInfoModulModel>()); }
            set
            {
                if (_regInfoModul != value)
                {
                    _regInfoModul = value;
                }
            }
        }
    }

    internal class TerminalInfoModel
    {
    }
}

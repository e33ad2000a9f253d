using System.Globalization;
using Adapter;
using BelbeNor;
using BelbeNor.Config;
using cynolor.Controls;
using cynolor.Controls.Adapters;
using cynolor.Controls.Adapters.Requests;
using cynolor.Controls.sourse;
using DraroLia.Model;
using Microsoft.Win32;
using ModulSolution.Model;
using PRIVALIN.Resources;
using TerminalZenravo.Model;

namespace DraroLia.Logik
{
    /// <summary>
    /// Вход в аккаунт и проверка лицензии через сервер лицензий (запросы cynolor). Результат - в RegInfoModel
    /// и в тарифе роботов; без лицензии тариф NoLicence и сообщение через OnCheckLicenseResult.
    /// </summary>
    public class CheckTypeLicenceAndCount
    {
        /// <summary>
        /// Повторная проверка лицензии: раз в столько секунд (CheckReapetNewLicense вызывается раз в секунду).
        /// </summary>
        private const int RepeatSeconds = 3600;

        private readonly AllTerminals _allTerminals;
        private readonly DataRobots _dataRobots;

        public event Action<string> OnCheckLicenseResult;

        public CheckTypeLicenceAndCount(AllTerminals allTerminals, DataRobots dataRobots, PanelClass panelClass)
        {
            _allTerminals = allTerminals;
            _dataRobots = dataRobots;
        }

        /// <summary>
        /// Сохранённые в реестре логин и пароль (WinRegAndLogin.SaveParam).
        /// </summary>
        public void SetParamAuthorization()
        {
            RegInfoModel.Login = Registry.GetValue(RegInfoModel.RegPath, "Login", "") as string ?? "";
            RegInfoModel.PassWord = Registry.GetValue(RegInfoModel.RegPath, "Password", "") as string ?? "";
            RegInfoModel.IsSave = Convert.ToBoolean(Registry.GetValue(RegInfoModel.RegPath, "Save", false) ?? false);
            Dd.Login = RegInfoModel.Login;
            Dd.Pas = RegInfoModel.PassWord;
        }

        /// <summary>
        /// Последний шаг запуска: с сохранённым логином - вход и проверка лицензии, иначе просьба войти.
        /// </summary>
        public void Registration(CurrentLanguageModel language)
        {
            if (string.IsNullOrEmpty(RegInfoModel.Login) || string.IsNullOrEmpty(RegInfoModel.PassWord))
            {
                OnCheckLicenseResult?.Invoke(LanguageModel.GetString(LanguageLicenseKeys.DialogApplicationNotRegisteredKey));
                return;
            }

            Authorization();
            CheckLicence(false);
        }

        /// <summary>
        /// Вход в аккаунт логином и паролем RegInfoModel.
        /// </summary>
        public void Authorization()
        {
            RegInfoModel.IsAuth = new Authorization(RegInfoModel.Login, RegInfoModel.PassWord).GetObjects();
            RegInfoModel.IsReg |= RegInfoModel.IsAuth;
            RegInfoModel.IsUpdateData = true;
        }

        /// <summary>
        /// Лицензия аккаунта с сервера: есть - тариф и срок; нет (отказ, нет связи, не вошёл) - NoLicence и сообщение.
        /// afterCode: проверка сразу после ввода кода активации.
        /// </summary>
        public void CheckLicence(bool afterCode)
        {
            License license = null;
            string message = LanguageLicenseKeys.DialogFaildToPassAuthorizationKey;

            if (RegInfoModel.IsAuth)
            {
                message = afterCode ? LanguageLicenseKeys.DialogNeedLicenseCodeKey : LanguageLicenseKeys.DialogFaildToCheckLicenseKey;
                var parameter = new RequestParameter(CfgBelbeNor.NameApplication, "");
                try
                {
                    license = new GetLicense(parameter.Header, parameter.Parameters, "2").GetObjects();
                }
                catch (BadConnection)
                {
                    message = LanguageLicenseKeys.DialogNotNetConnectionKey;
                }
            }

            DateTime end = default;
            if (license != null && DateTime.TryParseExact(license.EndDateString, "dd-MM-yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out end) && end > DateTime.Now)
            {
                SetPlan(EnumPlans.MonthComplete, end);
                return;
            }

            SetPlan(EnumPlans.NoLicence, null);
            OnCheckLicenseResult?.Invoke(LanguageModel.GetString(message));
        }

        /// <summary>
        /// Каждую секунду: по истечении срока или раз в RepeatSeconds - новая проверка.
        /// </summary>
        public void CheckReapetNewLicense()
        {
            RegInfoModel.CountSeconds++;
            if (RegInfoModel.CountSeconds < RepeatSeconds &&
                (RegInfoModel.DateExpire == null || RegInfoModel.DateExpire > DateTime.Now))
                return;

            RegInfoModel.CountSeconds = 0;
            CheckLicence(false);
        }

        /// <summary>
        /// Проверка лицензии по кнопке меню; hand - показать итог и при наличии лицензии.
        /// </summary>
        public void SetSeverTimeHand(bool hand)
        {
            RegInfoModel.CountSeconds = 0;
            CheckLicence(false);
            if (hand && RegInfoModel.Plan != EnumPlans.NoLicence)
                _allTerminals.Raise_AddMessage(LanguageModel.GetString(LanguageLicenseKeys.DialogCurrentTariffKey) + " " +
                                               RegInfoModel.Plan, "");
        }

        private void SetPlan(EnumPlans plan, DateTime? end)
        {
            RegInfoModel.Plan = plan;
            RegInfoModel.DateExpire = end;
            RegInfoModel.IsTrial = plan == EnumPlans.Trial;
            RegInfoModel.IsUpdateData = true;
            _dataRobots?.Logic?.DefSystem.SetDef(plan);
        }
    }
}

using BelbeNor;
using System;

namespace TerminalZenravo.Model
{
    /// <summary>
    /// модель регистрации
    /// </summary>
    public static class RegInfoModel
    {
        /// <summary>
        /// путь regestr,в панели управления
        /// </summary>
        public static string RegPath = @"HKEY_CURRENT_USER\Software\CopyTrading\";

        /// <summary>
        /// логин
        /// </summary>
        public static string Login { get; set; }

        /// <summary>
        /// пароль
        /// </summary>
        public static string PassWord { get; set; }

        /// <summary>
        /// Пользователь авторизоавн
        /// </summary>
        public static bool IsAuth { get; set; }

        /// <summary>
        /// Пользователь зарегистрирован
        /// </summary>
        public static bool IsReg { get; set; }

        /// <summary>
        /// данные авторизации сохранены
        /// </summary>
        public static bool IsSave { get; set; }

        /// <summary>
        /// необходимо обновить данные регистрации
        /// </summary>
        public static bool IsUpdateData { get; set; }

        /// <summary>
        /// призанак пробной версии
        /// </summary>
        public static bool IsTrial { get; set; }
 
        /// <summary>
        /// колличество секунд,для просчета дней пробной версии
        /// </summary>
        public static int CountSeconds { get; set; }

        /// <summary>
        /// текущий план регистрации
        /// </summary>
        public static EnumPlans Plan { get; set; }

        /// <summary>
        /// дата окончания регистрации
        /// </summary>
        public static DateTime? DateExpire { get; set; }
    }
}

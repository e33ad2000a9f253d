namespace Localization
{
    /// <summary>
    /// Six order status keys with the "LEOSK" prefix. They are static readonly, so they cannot
    /// appear as attribute arguments the way the const enum key classes can.
    /// </summary>
    public class LanguageEnumOrderStatusKeys
    {
        /// <summary>
        /// Неизвестен
        /// <para>Unknown</para>
        /// </summary>
        public static readonly string UnknownKey = $"LEOSKUnknownKey";
        /// <summary>
        /// Активен
        /// <para>Active</para>
        /// </summary>
        public static readonly string ActiveKey = $"LEOSKActiveKey";
        /// <summary>
        /// Выполнен
        /// <para>Performed</para>
        /// </summary>
        public static readonly string PerformedKey = $"LEOSKPerformedKey";
        /// <summary>
        /// Снят
        /// <para>Removed</para>
        /// </summary>
        public static readonly string CancelKey = $"LEOSKCancelKey";
        /// <summary>
        /// В системе ТС
        /// <para>In the TS system</para>
        /// </summary>
        public static readonly string AddToTsKey = $"LEOSKAddToTsKey";
        /// <summary>
        /// Отклонен
        /// <para>Rejected</para>
        /// </summary>
        public static readonly string RejectedKey = $"LEOSKRejectedKey";
    }
}

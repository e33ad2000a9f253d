using System.Linq;

namespace Localization
{
    /// <summary>
    /// Keys are const because ResourceKeyAttribute takes them as attribute arguments, which must be
    /// compile-time constants. A constant interpolated string without holes is allowed from C# 10,
    /// the .NET 6 default. Const values are copied into callers at compile time, so changing one
    /// means rebuilding every assembly that uses it. Keys start with "LESOK". The "from form"
    /// variants have keys of their own.
    /// </summary>
    public static class LanguageEnumStopOrdersKeys
    {
        /// <summary>
        /// Стоп-заявок нет
        /// <para>No stop orders</para>
        /// </summary>
        public const string StopOrderNotUseKey = $"LESOKStopOrderNotUseKey";
        /// <summary>
        /// Стоп-лимит заявка
        /// <para>Stop limit order</para>
        /// </summary>
        public const string StopLimitKey = $"LESOKStopLimitKey";
        /// <summary>
        /// Тэйк-профит и стоп-лимит заявка
        /// <para>Teik-profit and stop-limit request</para>
        /// </summary>
        public const string TakeProfitLimitOrderKey = $"LESOKTakeProfitLimitOrderKey";
        /// <summary>
        /// Связанная стоп-заявка
        /// <para>Linked stop order</para>
        /// </summary>
        public const string LinkedOrderKey = $"LESOKLinkedOrderKey";
        /// <summary>
        /// Заявка Трейл
        /// <para>Trail Claim</para>
        /// </summary>
        public const string TrallingProfitKey = $"LESOKTrallingProfitKey";
        /// <summary>
        /// Стоп-лимит и трейлинг тейк-профит
        /// <para>Stop-limit and trailing take-profit</para>
        /// </summary>
        public const string StopAndTrallinProfitKey = $"LESOKStopAndTrallinProfitKey";
        /// <summary>
        /// Стоп-лимит заявка  с формы "Макс" по умоанию
        /// <para>Stop-limit application from the Max form by default</para>
        /// </summary>
        public const string StopLimitFromFormKey = $"LESOKStopLimitFromFormKey";
        /// <summary>
        /// Тралльный  заявка  с формы "Макс" по 
        /// <para>Trailing application from the form "Max" by 
        /// </para>
        /// </summary>
        public const string TrallingProfitFromFormKey = $"LESOKTrallingProfitFromFormKey";
        /// <summary>
        /// Связанная стоп заявка  с формы "Макс" по 
        /// <para> Associated stop applications from the Max form by 
        /// </para>
        /// </summary>
        public const string LinkedOrderFromFormKey = $"LESOKLinkedOrderFromFormKey";
        /// <summary>
        /// Стоп-лимит и трейлинг тейк-профит заявка с формы "Макс" по 
        /// <para>Stop-limit and trailing take-profit order from the form "Max for 
        /// </para>
        /// </summary>
        public const string StopAndTrallinProfitFromFormKey = $"LESOKStopAndTrallinProfitFromFormKey";
        /// <summary>
        /// Тейк-профит заявка с формы "Макс" по 
        /// <para>Take-profit application from the form "Max for 
        /// </para>
        /// </summary>
        public const string TakeProfitLimitOrderFromFormKey = $"LESOKTakeProfitLimitOrderFromFormKey";
    }
}

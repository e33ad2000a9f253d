namespace PRIVALIN.Resources
{
    /// <summary>
    /// These keys cover the Bitget error replies listed under MessageType.unknowError, with the
    /// LBitgetK prefix. Some summaries hold the exchange's price bands, and those numbers live only
    /// in the texts. OrderPriceIsLowerKey rejects a buy below the average of the last 20 marks
    /// times 0.95, so with an average of 100 any price under 95 fails.
    /// LongPositionNotAllowedLowerKey uses the factor 1 minus 0.05 times leverage, so leverage 2
    /// against an average of 100 gives a floor of 90. ClosingOrderPriceCannotBeHigherKey allows 5
    /// percent either way of that average. If the exchange changes these bands, the texts must be
    /// edited as well.
    /// </summary>
    public static class LanguageBitgetKeys
    {
        #region MessageType.unknowError

        /// <summary>
        /// Время запроса истекло
        /// </summary>
        public static readonly string RequestTimestampExpiredKey = "LBitgetKRequestTimestampExpiredKey";
        /// <summary>
        /// Неверный ACCESS-TIMESTAMP
        /// </summary>
        public static readonly string InvalidACCESSTIMESTAMPKey = "LBitgetKInvalidACCESSTIMESTAMPKey";
        /// <summary>
        /// ACCESS-PASSPHRASE является пустым
        /// </summary>
        public static readonly string ACCESSPASSPHRASEEmptyKey = "LBitgetKACCESSPASSPHRASEEmptyKey";
        /// <summary>
        /// Неверный IP-адрес
        /// </summary>
        public static readonly string InvalidIPKey = "LBitgetKInvalidIPKey";
        /// <summary>
        /// Аккаунт заблокирован
        /// </summary>
        public static readonly string AccountHasBeenFrozenKey = "LBitgetKAccountHasBeenFrozenKey";
        /// <summary>
        /// Не верный пасфраза
        /// </summary>
        public static readonly string PassphraseIsErrorKey = "LBitgetKPassphraseIsErrorKey";
        /// <summary>
        /// API Key не находится в белом списке IP
        /// </summary>
        public static readonly string ApiKeyIsNotWhiteListKey = "LBitgetKApiKeyIsNotWhiteListKey";
        /// <summary>
        /// API Key нет доступа
        /// </summary>
        public static readonly string ApiKeyPermissionKey = "LBitgetKApiKeyPermissionKey";
        /// <summary>
        /// Баланс вашего контрактного аккаунта недостаточен для этой операции. 
        /// Пожалуйста, добавьте маржу или переведите средства со спотового счета в контрактный.
        /// </summary>
        public static readonly string InsufficientContractAccountBalanceKey = "LBitgetKInsufficientContractAccountBalanceKey";
        /// <summary>
        /// Недостаточная маржа
        /// </summary>
        public static readonly string InsufficientMarginKey = "LBitgetKInsufficientMarginKey";
        /// <summary>
        /// Служба возвращает ошибку (как правило, возникает во время обновления системы, а во время восстановления системы автоматически восстанавливается обслуживание, пожалуйста, будьте внимательны к объявлениям могли бы.)
        /// </summary>
        public static readonly string ServiceReturnAnErrorKey = "LBitgetKServiceReturnAnErrorKey";
        /// <summary>
        /// Текущая позиция не соответствует текущему запросу (например, просьба быть закрыта, открыть без длины позиции)
        /// </summary>
        public static readonly string OrderDoesNotExistKey = "LBitgetKOrderDoesNotExistKey";
        /// <summary>
        /// Значение clientOrderId не должно повторяться
        /// </summary>
        public static readonly string DuplicateClientOidKey = "LBitgetKDuplicateClientOidKey";
        /// <summary>
        /// Более низкая цена покупки превышена: цена ордера ниже, чем средняя цена последних 20 отметок * 0,95
        /// </summary>
        public static readonly string OrderPriceIsLowerKey = "LBitgetKOrderPriceIsLowerKey";
        /// <summary>
        /// Текущий статус ордера не может быть отменен
        /// </summary>
        public static readonly string CurrentOrderStatusCannotBeСancelledKey = "LBitgetKCurrentOrderStatusCannotBeСancelledKey";
        /// <summary>
        /// Более низкая цена продажи превышена: цена ордера ниже, чем средняя цена последних 20 отметок * (1 - 0,05 * коэффициент плеча)
        /// </summary>
        public static readonly string LongPositionNotAllowedLowerKey = "LBitgetKLongPositionNotAllowedLowerKey";
        /// <summary>
        /// Цена закрывающего ордера не может быть выше, чем (средняя цена последней отметки ± 5%), если заказ на продажу (покупку)
        /// </summary>
        public static readonly string ClosingOrderPriceCannotBeHigherKey = "LBitgetKClosingOrderPriceCannotBeHigherKey";
        /// <summary>
        /// Контракт был удален (закрыт транзакция и заказ)
        /// </summary>
        public static readonly string ContractHasBeenRemovedKey = "LBitgetKContractHasBeenRemovedKey";
        /// <summary>
        /// Нежелательный баланс
        /// </summary>
        public static readonly string InsufficientBalanceKey = "LBitgetKInsufficientBalanceKey";
        /// <summary>
        /// Количество ордера меньше Mix Trading pair Limit, пожалуйста, проверьте минимальное ограничение оплаты
        /// </summary>
        public static readonly string MinQtyOrderKey = "LBitgetKMinQtyOrderKey";

        #endregion
    }
}

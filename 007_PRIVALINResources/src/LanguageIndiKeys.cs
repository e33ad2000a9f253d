namespace PRIVALIN.Resources
{
    /// <summary>
    /// Holds the lookup keys for indicator parameter labels. Unlike the other key classes, the
    /// field names have no "Key" ending; each value is "LIK" followed by the field name letter for
    /// letter. Renaming a field does not rename the entry it points to, and changing a value needs
    /// the matching change in every translation. The "LIK" prefix keeps these values apart from the
    /// robot-setting keys, so a parameter such as Shift or Period never collides with a settings
    /// entry of a similar name. The fields are static readonly, not const, so they cannot be used
    /// in attribute arguments or case labels.
    /// </summary>
    public static class LanguageIndiKeys
    {
        /// <summary>
        /// Параметр: Период на английском языке
        /// </summary>
        public static readonly string Period = "LIKPeriod";

        /// <summary>
        /// Параметр: Сдвиг на английском языке
        /// </summary>
        public static readonly string Shift = "LIKShift";

        /// <summary>
        /// Параметр: Метод на английском языке
        /// </summary>
        public static readonly string Method = "LIKMethod";

        /// <summary>
        /// Параметр: Тип цены на английском языке
        /// </summary>
        public static readonly string TypePrice = "LIKTypePrice";

        /// <summary>
        /// Параметр: Тайм-фрейм свечи на английском языке
        /// </summary>
        public static readonly string TimeFramePeriod = "LIKTimeFramePeriod";

        /// <summary>
        /// Параметр: Тип свечного анализа на английском языке
        /// </summary>
        public static readonly string TimeFrameType = "LIKTimeFrameType";

        /// <summary>
        /// Параметр: Короткая скользящая средняя на английском языке
        /// </summary>
        public static readonly string ShortPeriod = "LIKShortPeriod";

        /// <summary>
        /// Параметр: Длинная скользящая средняя на английском языке
        /// </summary>
        public static readonly string LongPeriod = "LIKLongPeriod";

        /// <summary>
        /// Параметр: Фрактал UP на английском языке
        /// </summary>
        public static readonly string FractalUp = "LIKFractalUp";

        /// <summary>
        /// Параметр: Новый фрактал до UP на английском языке
        /// </summary>
        public static readonly string FractalUpNew = "LIKFractalUpNew";

        /// <summary>
        /// Параметр: Фрактал DOWN на английском языке
        /// </summary>
        public static readonly string FractalDown = "LIKFractalDown";

        /// <summary>
        /// Параметр: Новый фрактал до DOWN на английском языке
        /// </summary>
        public static readonly string FractalDownNew = "LIKFractalDownNew";

        /// <summary>
        /// Параметр: Сдвиг челюсти на английском языке
        /// </summary>
        public static readonly string AlligatorJaw = "LIKAlligatorJaw";

        /// <summary>
        /// Параметр: Сдвиг зубов на английском языке
        /// </summary>
        public static readonly string AlligatorTeeth = "LIKAlligatorTeeth";

        /// <summary>
        /// Параметр: Сдвиг губ на английском языке
        /// </summary>
        public static readonly string AlligatorLips = "LIKAlligatorLips";

        /// <summary>
        /// Параметр: Период адаптивного скользящего среднего на английском языке
        /// </summary>
        public static readonly string AmaPeriod = "LIKAmaPeriod";

        /// <summary>
        /// Параметр: Период быстрой МА на английском языке
        /// </summary>
        public static readonly string AmaFastEmaPeirod = "LIKAmaFastEmaPeirod";

        /// <summary>
        /// Параметр: Период медленной МА на английском языке
        /// </summary>
        public static readonly string AmaSlowEmaPeriod = "LIKAmaSlowEmaPeriod";

        /// <summary>
        /// Параметр: отклонение на английском языке
        /// </summary>
        public static readonly string BbDeviation = "LIKBbDeviation";

        /// <summary>
        /// Параметр: Верхняя граница полос на английском языке
        /// </summary>
        public static readonly string BbUpperBand = "LIKBbUpperBand";

        /// <summary>
        /// Параметр: Нижняя граница полос на английском языке
        /// </summary>
        public static readonly string BbLowerBand = "LIKBbLowerBand";

        /// <summary>
        /// Параметр: Накопительный объемный тип на английском языке
        /// </summary>
        public static readonly string CumulVolType = "LIKCumulVolType";

        /// <summary>
        /// Параметр: Ограничение отклонения от MA для конверта на английском языке
        /// </summary>
        public static readonly string EnvolopesCoef = "LIKEnvolopesCoef";

        /// <summary>
        /// Параметр: Верхняя граница конверта на английском языке
        /// </summary>
        public static readonly string EnvolopesUp = "LIKEnvolopesUp";

        /// <summary>
        /// Параметр: Нижняя граница конверта на английском языке
        /// </summary>
        public static readonly string EnvolopesDown = "LIKEnvolopesDown";

        /// <summary>
        /// Параметр: горизонтальный сдвиг для ишимоку на английском языке
        /// </summary>
        public static readonly string IchimokuHorizontalShift = "LIKIchimokuHorizontalShift";
        
        /// <summary>
        /// Параметр: Метод Long на английском языке
        /// </summary>
        public static readonly string OsmaMethodLong = "LIKOsmaMethodLong";
        
        /// <summary>
        /// Параметр: Метод Short на английском языке
        /// </summary>
        public static readonly string OsmaMethodShort = "LIKOsmaMethodShort";
        
        /// <summary>
        /// Параметр: Шаг для параболика на английском языке
        /// </summary>
        public static readonly string SarStep = "LIKSarStep";
        
        /// <summary>
        /// Параметр: Максимальный шаг для параболика на английском языке
        /// </summary>
        public static readonly string SarStepMax = "LIKSarStepMax";
        
        /// <summary>
        /// Параметр: Левый сдвиг для линии static pivot на английском языке
        /// </summary>
        public static readonly string PivotLeft = "LIKPivotLeft";
        
        /// <summary>
        /// Параметр: Правый сдвиг для линии static pivot на английском языке
        /// </summary>
        public static readonly string PivotRight = "LIKPivotRight";
        
        /// <summary>
        /// Параметр: Максимум для линии static Pivot на английском языке
        /// </summary>
        public static readonly string PivotUp = "LIKPivotUp";
        
        /// <summary>
        /// Параметр: Минимум для линии static Pivot на английском языке
        /// </summary>
        public static readonly string PivotDown = "LIKPivotDown";
        
        /// <summary>
        /// Параметр: Цена для максимума на английском языке
        /// </summary>
        public static readonly string PivotUpPoint = "LIKPivotUpPoint";
        
        /// <summary>
        /// Параметр: Цена для минимума на английском языке
        /// </summary>
        public static readonly string PivotDownPoint = "LIKPivotDownPoint";

        /// <summary>
        /// Параметр: Сглаживание на английском языке
        /// </summary>
        public static readonly string StochasticSmooting = "LIKStochasticSmooting";
        
        /// <summary>
        /// Параметр: Верхняя граница канала Дончана на английском языке
        /// </summary>
        public static readonly string PriceChannelUp = "LIKPriceChannelUp";
        
        /// <summary>
        /// Параметр: Нижняя граница канала Дончана на английском языке
        /// </summary>
        public static readonly string PriceChannelDown = "LIKPriceChannelDown";
    }
}

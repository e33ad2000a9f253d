/*
 * Holds the settings every part reads: a double tolerance and a lot rounding helper, adapter and
 * class code names, and job-failure texts in the current language. It also builds the lists that
 * fill choice boxes, mostly from enum values. Apart from the constant tolerance, the fields are
 * mutable statics. The texts stay null until SetValueChangeLanguage has run, so it has to be
 * called before they are first read and again after each language switch.
 */
using PRIVALIN.Resources;

namespace BelbeNor.Config
{
    /// <summary>
    /// Constants, combo lists and localized job-failure texts shared by every part.
    /// </summary>
    public static class CfgBelbeNor
    {
        /// <summary>
        /// Tolerance for comparing doubles.
        /// </summary>
        public const double MyEpsilon = 1e-7;

        /// <summary>
        /// Decimal places lots are rounded to.
        /// </summary>
        public static int RoundTo = 2;

        public static string NameApplication = "Terminal Zenravo";
        public static string NameApplicationExe = "TerminalZenravo";

        public static string AdapterQuik = "Quik";
        public static string AdapterTransaqConnector = "TransaqConnector";
        public static string AdapterIbTws = "IbTws";
        public static string AdapterIqFeed = "IqFeed";

        public static string ClasscodeFut = "FUT";
        public static string ClasscodeAlorFut = "RFUD";
        public static string ClassCodeSpbopt = "SPBOPT";
        public static string ClasscodeSpbfut = "SPBFUT";

        /// <summary>
        /// Why a robot does not work; set by SetValueChangeLanguage in the current language.
        /// </summary>
        public static string ExceptionJobNoCallBack;
        /// <summary>
        /// Like ExceptionJobNoCallBack, each of these is null until SetValueChangeLanguage first
        /// runs.
        /// </summary>
        public static string ExceptionJobTime;
        public static string ExceptionJobNotConnect;
        public static string ExceptionJobNotConnectTime;
        public static string ExceptionJobIsNotRun;
        public static string ExceptionJobAnotherTarif;
        public static string ExceptionJobSelectNotActiveAccount;
        public static string ExceptionJobNotTick;
        public static string ExceptionJobNotTradeInstr;
        public static string ExceptionJobNotData;
        public static string ExceptionJobNotPushConnect;

        /// <summary>
        /// Reloads the texts after the language was switched.
        /// </summary>
        public static void SetValueChangeLanguage()
        {
            // Each text is fetched once and cached. A field left out of this method keeps the old
            // language after a switch, so a new text needs both a field above and a line here.
            ExceptionJobNoCallBack = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNoCallBack);
            ExceptionJobTime = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobTimeKey);
            ExceptionJobNotConnect = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotConnectKey);
            ExceptionJobNotConnectTime = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotConnectTimeKey);
            ExceptionJobIsNotRun = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobIsNotRunKey);
            ExceptionJobAnotherTarif = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobAnotherTarifKey);
            ExceptionJobSelectNotActiveAccount = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobSelectNotActiveAccountKey);
            ExceptionJobNotTick = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotTickKey);
            ExceptionJobNotTradeInstr = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotTradeInstrKey);
            ExceptionJobNotData = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotDataKey);
            ExceptionJobNotPushConnect = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNotPushConnectKey);
        }

        /// <summary>
        /// Rounds a number of lots to the decimal places of the lot size.
        /// </summary>
        public static double GetLotAccuracy(double value, double lotSize)
        {
            // Counts the fewest decimals that give lotSize back within MyEpsilon, stopping at 10.
            // For lotSize 0.01, 0 digits gives 0, off by 0.01, and 1 digit still gives 0. 2 digits
            // gives 0.01, so digits is 2 and 3.14159 lots become 3.14. A lotSize of 1 gives 0
            // digits, a whole number of lots.
            int digits = 0;
            while (digits < 10 && Math.Abs(lotSize - Math.Round(lotSize, digits)) > MyEpsilon)
                digits++;
            // Math.Round with a digit count rounds midpoints to even, so 2.125 with 2 digits gives
            // 2.12, not 2.13.
            return Math.Round(value, digits);
        }

        /// <summary>
        /// Members take implicit values 0 to 5 in declaration order, so inserting one shifts the
        /// number of each member after it.
        /// </summary>
        public enum EnumTypeOrders
        {
            Market,
            Limit,
            Stop,
            StopLimit,
            TrallingStop,
            linkedOrder
        }

        /// <summary>
        /// Each list is built anew on every read, so callers may change it freely. Enum.GetValues
        /// orders the members by their underlying value. This list and the next both hold every
        /// EnumTypeChange member.
        /// </summary>
        public static List<EnumTypeChange> StopsTypePriceList => Values<EnumTypeChange>();
        public static List<EnumTypeChange> OrderRemoveTypePriceList => Values<EnumTypeChange>();
        public static List<EnumStopsTypePriceStrartCalculationMiddle> StopsTypePriceStrartCalculationList => Values<EnumStopsTypePriceStrartCalculationMiddle>();
        public static List<EnumTypeOrder> TypeOrdersOpenClose => Values<EnumTypeOrder>();
        public static List<EnumTypePriceForMove> TypePriceForMove => Values<EnumTypePriceForMove>();
        /// <summary>
        /// Filters out the Null member so it is never offered as a choice.
        /// </summary>
        public static List<EnumStopOrders> TypeStopOrdersList => Values<EnumStopOrders>().Where(a => a != EnumStopOrders.Null).ToList();
        public static List<EnumTimeAction> TypeTimeActions => Values<EnumTimeAction>();
        public static List<EnumTradingType> TypeTorg => Values<EnumTradingType>();
        public static List<EnumCalculationPrice> TypeCalculationList => Values<EnumCalculationPrice>();

        /// <summary>
        /// This list is written by hand, not taken from the enum, so a new EnumTimeFrame member
        /// shows up only if added here.
        /// </summary>
        public static List<EnumTimeFrame> TypeTimeFrame => new List<EnumTimeFrame>
            { EnumTimeFrame.Tick, EnumTimeFrame.Second, EnumTimeFrame.Minute, EnumTimeFrame.Day, EnumTimeFrame.Week, EnumTimeFrame.Month };

        /// <summary>
        /// Tests can also run on recorded QSH order books.
        /// </summary>
        public static List<EnumTimeFrame> TypeTimeFrameTest => TypeTimeFrame.Concat(new[] { EnumTimeFrame.DomQsh }).ToList();

        /// <summary>
        /// Currencies and security types an IB TWS contract is requested with.
        /// </summary>
        public static List<string> IbTwsListCurrency => new List<string> { "USD", "EUR", "GBP", "JPY", "CHF", "CAD", "AUD", "HKD" };
        public static List<string> IbTwsListTypeInstrument => new List<string> { "STK", "FUT", "OPT", "CASH", "IND", "CFD", "BOND" };

        /// <summary>
        /// A type argument that is not an enum makes Enum.GetValues throw ArgumentException when
        /// the property is read.
        /// </summary>
        private static List<T> Values<T>() => Enum.GetValues(typeof(T)).Cast<T>().ToList();
    }
}

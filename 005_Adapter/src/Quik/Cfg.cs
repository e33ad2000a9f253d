namespace Adapter.Quik
{

    /// <summary>
    /// Static names of the DDE server and its topics, plus text labels for cash-limit kinds. The
    /// topic names must match the names of the terminal's exported tables exactly.
    /// </summary>
    public class Cfg
    {
        public Cfg() { }
        /// <summary>
        /// Имя DDE-сервера
        /// </summary>
        public static string DdeServer = "rbkmdde";
        /// <summary>
        /// Канала дде сервера
        /// </summary>
        public static string DdeChannelCurrentList = "currentlist";
        public static string DdeChannelDealsList = "deallist";
        public static string DdeChannelLimiteToEmitent = "limitemitentlist";
        public static string DdeChannelPositionToClientAccount = "fortspotitions";
        public static string DdeChannelStopOrders = "stoporders";
        public static string DdeChannelOrders = "orders";
        public static string DdeChannelLimiteByAccount = "limitebyaccount";
        public static string DdeChannelportfel = "portfel";
        /// <summary>
        /// These are static fields, not constants, so any code can change them at runtime.
        /// Consumers read whatever value is current.
        /// </summary>
        public static string DdeLimeiteByCash = "limitebymoneysredstvam";
        public static string DdeAllTradesChannel = "AllTrades";
        public static string DdeOption = "optionData";


        /// <summary>
        /// VarianceMargin
        /// </summary>
        public static string Ebs = "Ebs";

        /// <summary>
        /// Денежные средства
        /// </summary>
        public static string Money = "Ден.средства";

        /// <summary>
        /// Залоговые денюжные средства
        /// </summary>
        public static string ZalogMoney = "Залоговые ден.средства";

        /// <summary>
        /// Клиринговые денюжные средства
        /// </summary>
        public static string KliringMoney = "Клиринговые ден.средства";
        /// <summary>
        /// Клиринговые залоговые денюжные средства
        /// </summary>
        public static string KliringZalogMoney = "Клиринговые залоговые ден.средства";
    }
}

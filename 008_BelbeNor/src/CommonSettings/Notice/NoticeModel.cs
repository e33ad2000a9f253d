using System;

namespace BelbeNor.CommonSettings.Notice
{
    /// <summary>
    /// Data for one notification; not serializable, unlike the setting classes.
    /// </summary>
    public class NoticeModel
    {
        public DateTime Time { get; set; }

        /// <summary>
        /// Price is kept as text.
        /// </summary>
        public string Price { get; set; }

        public string Comment { get; set; }

        public string Account { get; set; }

        public EnumOperation Operation { get; set; }

        public bool IsOpen { get; set; }

        public string Direction { get; set; }

        public string NameStrategy { get; set; }

        public string NameRobot { get; set; }

        public string Symbol { get; set; }

        public string Version { get; set; }

        /// <summary>
        ///     Это сообщение дополнительно, и в случае больших объемов рассылки, можно уменьшить объем сообщений.
        /// </summary>
        public bool IsImportantMessage { get; set; }
    }
}

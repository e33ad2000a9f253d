/*
 * Plain data about one product update: version, date, description, reference and type, held in
 * auto-properties with no change notification.
 */
using System;
using System.ComponentModel;

namespace TerminalZenravo.Model
{
    /// <summary>
    /// информация о обновлений продукта
    /// </summary>
    public class UpdateInfoModel
    {
        public string Verson { get; set; }

        public DateTime DateUpdate { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }

        public string TypeUpdate { get; set; }

    }
}

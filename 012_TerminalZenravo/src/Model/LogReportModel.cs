using ModulSolution.Model;
using System;

namespace TerminalZenravo.Model
{
    /// <summary>
    /// Model for all required properties to generate Datagrid
    /// </summary>
    internal class LogReportModel
    {
        /// <summary>
        ///  Gets and sets the number of comment to be displayed in datagrid 
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        ///  Gets and sets the date and time to be displayed in datagrid 
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        ///  Gets and sets the type to be displayed in datagrid 
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Id and the following fields carry no XML comments; nothing shown uses them, so what they
        /// mean cannot be told from this code.
        /// </summary>
        public int Id { get; set; }
        public long NumberStop { get; set; }
        public long NumberOrder { get; set; }
        public long NumberDeal { get; set; }
        public long Log { get; set; }
    }
}

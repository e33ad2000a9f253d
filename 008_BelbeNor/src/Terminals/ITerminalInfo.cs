/*
 * Contract of one configured terminal connection that the views bind to; it declares only
 * read-write properties, and TerminalInfo implements it with change notification on four of them.
 */
using System.Collections.ObjectModel;
using BelbeNor.Table;

namespace BelbeNor.Terminals
{
    /// <summary>
    /// One configured connection of a terminal, with its accounts and connection state.
    /// </summary>
    public interface ITerminalInfo
    {
        string Name { get; set; }
        string Path { get; set; }
        string Terminal { get; set; }
        string TypeTerminal { get; set; }
        string Comment { get; set; }
        string AddInfo { get; set; }
        string AccountsString { get; set; }
        string ColorStatusConnection { get; set; }
        /// <summary>
        /// TerminalInfo starts this as an empty collection.
        /// </summary>
        ObservableCollection<AccountsPair> AccountsPairs { get; set; }
        int CurCounTransaction { get; set; }
        bool IsConnect { get; set; }
        bool IsUse { get; set; }
        double TotalSecond { get; set; }
    }
}

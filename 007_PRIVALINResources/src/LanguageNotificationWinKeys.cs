/*
 * A static class of strings prefixed with "LNWK", whose names cover date, time, account, symbol,
 * strategy, version, name, signal, direction, operation and a clear action. None of the values
 * change after type initialization.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageNotificationWinKeys
    {
        public static readonly string DateKey = "LNWKDateKey";
        public static readonly string TimeKey = "LNWKTimeKey";
        public static readonly string AccountKey = "LNWKAccountKey";
        public static readonly string SymbolKey = "LNWKSymbolKey";
        public static readonly string StrategyKey = "LNWKStrategyKey";
        public static readonly string VersionKey = "LNWKVersionKey";
        public static readonly string NameKey = "LNWKNameKey";
        public static readonly string SignalKey = "LNWKSignalKey";
        public static readonly string DirectionKey = "LNWKDirectionKey";
        public static readonly string OperationKey = "LNWKOperationKey";
        public static readonly string ClearKey = "LNWKClearKey";
    }
}

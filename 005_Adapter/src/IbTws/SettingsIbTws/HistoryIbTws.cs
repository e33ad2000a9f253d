namespace Adapter.IbTws.SettingsIbTws
{
    /// <summary>
    /// Место хранения настроек IB TWS: подключения сохраняются терминалом (SaveTerminalInfo/LoadTerminalInfo) в папке настроек.
    /// </summary>
    internal class HistoryIbTws
    {
        public HistoryIbTws(IbTwsClass ibTws, string path)
        {
            // папка, заданная программой (PathSave), остаётся; иначе настройки лежат в папке адаптера
            if (string.IsNullOrEmpty(ibTws.PathSave))
                ibTws.PathSave = path;
        }
    }
}

using System;
using System.Runtime.InteropServices;

namespace Adapter.TransaqConnector.Model
{
    /// <summary>
    /// Обработчик данных, пришедших от коннектора (текст XML)
    /// </summary>
    internal delegate void NewDataHandler(string data);

    /// <summary>
    /// Подключение к библиотеке Transaq Connector (txmlconnector): одна библиотека на каждый используемый TrConItem
    /// </summary>
    public interface ITxmlConnector
    {
        /// <summary>
        /// Отправить команду XML, вернуть ответ библиотеки
        /// </summary>
        string SendCommand(string command);

        /// <summary>
        /// Инициализировать библиотеку (папка логов, уровень логирования 1…3) и подписать элемент на её данные
        /// </summary>
        void Createsubscribe(string logDir, TrConItem item, int level);

        /// <summary>
        /// Отписать элемент от данных и освободить библиотеку
        /// </summary>
        void Unsubscribe(TrConItem item);
    }

    /// <summary>
    /// Общая работа с библиотекой; наследники (TXmlConnector…TXmlConnector10) дают свою библиотеку и своё событие данных.
    /// Строки идут в библиотеку и из неё в UTF-8; всё, что библиотека отдаёт, возвращается ей через FreeMemory.
    /// </summary>
    public abstract class TXmlConnectorBase : ITxmlConnector
    {
        internal delegate bool CallBack(IntPtr data);

        // держим делегат, пока библиотека может его вызвать
        private CallBack _callBack;

        protected abstract IntPtr Initialize(IntPtr logPath, int logLevel);
        protected abstract IntPtr UnInitialize();
        internal abstract bool SetCallback(CallBack callBack);
        protected abstract IntPtr SendCommand(IntPtr command);
        protected abstract bool FreeMemory(IntPtr data);
        protected abstract void RaiseNewData(string data);
        protected abstract void Subscribe(TrConItem item, bool on);

        public string SendCommand(string command)
        {
            IntPtr pCommand = MarshalUTF8.StringToHGlobalUTF8(command);
            try
            {
                return TakeString(SendCommand(pCommand));
            }
            finally
            {
                Marshal.FreeHGlobal(pCommand);
            }
        }

        public void Createsubscribe(string logDir, TrConItem item, int level)
        {
            Subscribe(item, true);
            IntPtr pDir = MarshalUTF8.StringToHGlobalUTF8(logDir);
            string error = TakeString(Initialize(pDir, level));
            Marshal.FreeHGlobal(pDir);
            if (error != null)
                item.Comment = error;
            _callBack = OnData;
            SetCallback(_callBack);
        }

        public void Unsubscribe(TrConItem item)
        {
            Subscribe(item, false);
            string error = TakeString(UnInitialize());
            if (error != null)
                item.Comment = error;
        }

        private bool OnData(IntPtr data)
        {
            RaiseNewData(TakeString(data));
            return true;
        }

        private string TakeString(IntPtr data)
        {
            if (data == IntPtr.Zero)
                return null;
            string text = MarshalUTF8.PtrToStringUTF8(data);
            FreeMemory(data);
            return text;
        }
    }
}

namespace cynolor.Controls.Adapters
{
    /// <summary>
    /// Ответ сервера лицензий. ResponseObject - данные ответа (JSON), читаются по именам полей.
    /// </summary>
    public class Response
    {
        public bool Error { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public dynamic ResponseObject { get; set; }
    }

    /// <summary>
    /// Сервер лицензий недоступен.
    /// </summary>
    public class BadConnection : Exception
    {
        public BadConnection(string message, Exception inner) : base(message, inner) { }
    }
}

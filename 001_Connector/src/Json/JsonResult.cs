/*
 * Outcome of a JSON file operation: success flag, error message, data.
 */
namespace Connector.Json
{
    public class JsonResult<T>
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; } = string.Empty;
        public T? Data { get; set; }
    }
}

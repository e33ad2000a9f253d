/*
 * Holds the outcome of a login and its message.
 */
namespace RalleTia.Logik
{
    public class ResultLogin
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
    }

}

/*
 * Carries the outcome of an archive run: a success flag and message text.
 */
namespace Archive
{
    public class ArchiveResult
    {
        public string MessageException { get; set; } = string.Empty;

        public bool Success { get; set; }
    }
}

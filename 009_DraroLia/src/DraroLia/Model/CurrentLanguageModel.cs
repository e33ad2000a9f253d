/*
 * Mutable holder for an integer language value, shared by reference with settings views.
 */
namespace DraroLia.Model
{
    public class CurrentLanguageModel
    {
        public int Language { get; set; }

        public CurrentLanguageModel() { }
    }
}

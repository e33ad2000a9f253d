/*
 * Two string keys for an attention window, one for its name and one for its description, each
 * stored as LAWK followed by the field name.
 */
namespace PRIVALIN.Resources
{
    public static class LanguageAttentionWindowKeys
    {
        /// <summary>
        /// LAWKNameWindowKey
        /// </summary>
        public static readonly string NameWindowKey = "LAWKNameWindowKey";

        /// <summary>
        /// LAWKDescriptionKey
        /// </summary>
        public static readonly string DescriptionKey = "LAWKDescriptionKey";
    }
}

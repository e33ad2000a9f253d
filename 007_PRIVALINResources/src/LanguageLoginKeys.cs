/*
 * Holds four string keys as public static readonly fields, each value being the prefix "LK" plus
 * the field name.
 */
namespace PRIVALIN.Resources
{
    public class LanguageLoginKeys
    {
        public LanguageLoginKeys()
        {
        }

        public readonly static string HaveAccountKey    = "LKHaveAccountKey";
        public readonly static string SignUpKey = "LKSignUpKey";
        public readonly static string LostKey = "LKLostKey";
        public readonly static string PasswordKey = "LKPasswordKey";
    }
}

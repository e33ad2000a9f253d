/*
 * Four string keys held in public static readonly fields. Each is the prefix LAPK plus its field
 * name, so SiteKey holds LAPKSiteKey.
 */
namespace PRIVALIN.Resources {

    public class LanguageAboutProgramKeys {
        public LanguageAboutProgramKeys() { }

        public static readonly string NameKey = "LAPKNameKey";
        public static readonly string VersionKey = "LAPKVersionKey";
        public static readonly string SiteKey = "LAPKSiteKey";
        public static readonly string AllRightsReservedKey = "LAPKAllRightsReservedKey";

    }
}

/*
 * Converts between the copy modes of Cfg.TypeCopy and their Russian display labels, in both
 * directions. Each of the four labels maps to its own mode and back, and the Copying mode is the
 * fallback in both methods.
 */
using ScriptSolution.Config;

namespace ModulSolution.Config
{
    /// <summary>
    /// Настройки модуля
    /// </summary>
    public static class CfgModulSolution
    {
        public static string CopyCopying = "Копирование";
        public static string CopySynchronization = "Синхронизация";
        public static string CopyCopyAndSynchronization = "Копирование и синхронизация";
        public static string CopyDuplication = "Дублирование";


        /// <summary>
        /// The comparison is exact and case-sensitive. A null, empty or unrecognised label falls
        /// through every check and yields Copying, so a parsed value is always a valid mode.
        /// </summary>
        public static Cfg.TypeCopy GetEnumTypeCopy(string typeCopy)
        {
            if (typeCopy == CopySynchronization)
            {
                return Cfg.TypeCopy.Synchronization;
            }
            if (typeCopy == CopyCopyAndSynchronization)
            {
                return Cfg.TypeCopy.CopyAndSynchronization;
            }
            if (typeCopy == CopyDuplication)
            {
                return Cfg.TypeCopy.Duplication;
            }
            return Cfg.TypeCopy.Copying;

        }
        /// <summary>
        /// Any enum value other than the three tested here, Copying included, gets the Copying
        /// label.
        /// </summary>
        public static string GetStringTypeCopy(Cfg.TypeCopy typeCopy)
        {
            if (typeCopy == Cfg.TypeCopy.Synchronization)
            {
                return CopySynchronization;
            }
            if (typeCopy == Cfg.TypeCopy.CopyAndSynchronization)
            {
                return CopyCopyAndSynchronization;
            }
            if (typeCopy == Cfg.TypeCopy.Duplication)
            {
                return CopyDuplication;
            }
            return CopyCopying;
        }
    }
}

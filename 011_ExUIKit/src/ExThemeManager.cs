namespace Ex.UI.Kit
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// The colour themes of the kit. Each theme is a resource dictionary (Themes/&lt;name&gt;.xaml)
    /// holding the brushes by key and the window style "ExWindowStyle"; the current theme is merged
    /// into the application's resources.
    /// </summary>
    public class ExThemeManager
    {
        public enum Themes
        {
            Dark,
            Light
        }

        private static Dictionary<Themes, IDictionary> _allThemes;

        private Themes _curentTheme;

        private ResourceDictionary _applied;

        public static ExThemeManager Instance { get; } = new ExThemeManager();

        /// <summary>
        /// Every theme's dictionary, loaded on first use: AllThemes[theme]["Foreground-Default"].
        /// </summary>
        public static Dictionary<Themes, IDictionary> AllThemes
            => _allThemes ?? (_allThemes = Enum.GetValues(typeof(Themes)).Cast<Themes>().ToDictionary(t => t,
                t => (IDictionary)Application.LoadComponent(new Uri($"/Ex.UI.Kit;component/Themes/{t}.xaml", UriKind.Relative))));

        /// <summary>
        /// Setting it puts that theme's dictionary in place of the previous one in the application's
        /// resources, where ExWindow and the views look up their style and brushes.
        /// </summary>
        public Themes CurentTheme
        {
            get => _curentTheme;
            set
            {
                _curentTheme = value;
                var resources = Application.Current?.Resources;
                if (resources == null)
                    return;
                if (_applied != null)
                    resources.MergedDictionaries.Remove(_applied);
                _applied = (ResourceDictionary)AllThemes[value];
                resources.MergedDictionaries.Add(_applied);
            }
        }
    }
}

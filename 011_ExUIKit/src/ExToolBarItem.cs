/*
 * Toolbar item that carries two images, GlyphSource and CheckedGlyphSource. The
 * SvgImageSourceConverter attribute on each lets markup give them as strings, which are converted
 * to ImageSource. Neither property has a default, so both start null.
 */
namespace Ex.UI.Kit
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Xpf.Core.Internal;

    public class ExToolBarItem : MenuItem
    {
        public static readonly DependencyProperty GlyphSourceProperty =
            DependencyProperty.Register("GlyphSource", typeof(ImageSource), typeof(ExToolBarItem));

        /// <summary>
        /// Registered without metadata, so it starts null and is set independently of GlyphSource.
        /// </summary>
        public static readonly DependencyProperty CheckedGlyphSourceProperty =
            DependencyProperty.Register("CheckedGlyphSource", typeof(ImageSource), typeof(ExToolBarItem));

        public ExToolBarItem()
        {
            
        }

        [TypeConverter(typeof(SvgImageSourceConverter))]
        public ImageSource GlyphSource
        {
            get { return (ImageSource)this.GetValue(GlyphSourceProperty); }
            set { this.SetValue(GlyphSourceProperty, value); }
        }

        [TypeConverter(typeof(SvgImageSourceConverter))]
        public ImageSource CheckedGlyphSource
        {
            get { return (ImageSource)GetValue(CheckedGlyphSourceProperty); }
            set { SetValue(CheckedGlyphSourceProperty, value); }
        }
    }
}

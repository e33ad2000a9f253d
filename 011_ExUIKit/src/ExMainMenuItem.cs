/*
 * Menu item that carries an extra GlyphSource image. The SvgImageSourceConverter attribute lets
 * markup give the glyph as a string, which is turned into an ImageSource.
 */
namespace Ex.UI.Kit
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Xpf.Core.Internal;

    public class ExMainMenuItem : MenuItem
    {
        public static readonly DependencyProperty GlyphSourceProperty =
            DependencyProperty.Register("GlyphSource", typeof(ImageSource), typeof(ExMainMenuItem));

        public ExMainMenuItem()
        {
            
        }

        [TypeConverter(typeof(SvgImageSourceConverter))]
        public ImageSource GlyphSource
        {
            get { return (ImageSource)this.GetValue(GlyphSourceProperty); }
            set { this.SetValue(GlyphSourceProperty, value); }
        }

    }
}

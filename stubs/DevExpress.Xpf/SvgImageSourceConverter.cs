// Stand-in for DevExpress WPF: converts an SVG path string given in markup into an image source.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Internal
{
    public class SvgImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        /// <summary>
        /// Path data such as "M0,0 L10,0 L5,8 Z" becomes a drawing filled with the text colour;
        /// any other string is read as an image URI.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            if (string.IsNullOrWhiteSpace(text))
                return null;
            try
            {
                var drawing = new GeometryDrawing(SystemColors.ControlTextBrush, null, Geometry.Parse(text));
                drawing.Freeze();
                return new DrawingImage(drawing);
            }
            catch (FormatException)
            {
                return new ImageSourceConverter().ConvertFrom(context, culture, text);
            }
        }
    }
}

// Stand-in for DevExpress WPF: the XAML namespace the parts' markup uses (prefixes dx:/dxdo:).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]

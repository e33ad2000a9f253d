using DevExpress.Xpf.Core.Internal;
using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExSpoiler : Expander
    {
    }
}

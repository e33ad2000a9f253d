using System.Windows;
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExTextBlock : TextBlock
    {
    }
}

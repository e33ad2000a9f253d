/*
 * Subclasses the WPF DatePicker without adding members, giving it its own type.
 */
using System.Windows.Controls;

namespace Ex.UI.Kit
{
    public class ExDatePicker : DatePicker
    {
    }
}

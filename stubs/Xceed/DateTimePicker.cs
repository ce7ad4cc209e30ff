// Stand-in for the Xceed Extended WPF Toolkit's DateTimePicker (no package registry here serves the toolkit):
// the one control the program's XAML uses, under the toolkit's XAML namespace.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    ///     Picks a date; the program's check-in popup places one and reads nothing from it in code.
    /// </summary>
    public class DateTimePicker : DatePicker
    {
    }
}

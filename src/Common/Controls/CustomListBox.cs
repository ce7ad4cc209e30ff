using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    ///     The list box of the program's list screens
    /// </summary>
    public class CustomListBox : ListBox
    {
    }
}

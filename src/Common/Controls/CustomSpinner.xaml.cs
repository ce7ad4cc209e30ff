using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    ///     The busy indicator: shown while its z-index is raised above 0, hidden otherwise
    /// </summary>
    public partial class CustomSpinner : UserControl
    {
        public CustomSpinner()
        {
            InitializeComponent();

            Visibility = Visibility.Hidden;
            DependencyPropertyDescriptor.FromProperty(Panel.ZIndexProperty, typeof(CustomSpinner))
                .AddValueChanged(this, (s, e) => Visibility = Panel.GetZIndex(this) > 0 ? Visibility.Visible : Visibility.Hidden);
        }
    }
}

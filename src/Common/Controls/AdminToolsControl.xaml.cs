using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.Common.Controls
{
	/// <summary>
	/// Interaction logic for AdminToolsControl.xaml
	/// </summary>
	public partial class AdminToolsControl : BaseUserControl
	{
		private AdminToolsViewModel myViewModel;
		
		public AdminToolsControl() : base("")
		{
			this.InitializeComponent();
			myViewModel = new AdminToolsViewModel(null, string.Empty);
			DataContext = myViewModel;
		}
	}
}

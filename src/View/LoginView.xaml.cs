/*
 * Creates a LoginViewModel as the window's data context, focuses the PIN box, and hides the PIN
 * validation message on each key press there.
 */
using System.Windows;
using System.Windows.Input;
using WelnoVo.ViewModel;

namespace WelnoVo.View
{
   public partial class LoginView : Window
   {
      #region Private Member Fields
      
      private LoginViewModel myLoginViewModel = null;
      
      #endregion

		public LoginView()
		{
         StandardInitialize();
		}

      private void StandardInitialize()
      {
         this.InitializeComponent();

         myLoginViewModel = new LoginViewModel(this, App.Version);
         this.DataContext = this.myLoginViewModel;

         // pbPIN exists only after InitializeComponent, so focusing must follow it.
         this.pbPIN.Focus();
      }
     
      #region Control Events

      private void pbPIN_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // The preview event fires before the box handles the key, so an old PIN error disappears
         // once typing resumes.
         this.myLoginViewModel.PinValidationVisibility = Visibility.Hidden;
      }

      #endregion
   }
}

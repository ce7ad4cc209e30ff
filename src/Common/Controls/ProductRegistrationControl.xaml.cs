/*
 * Hosts the product-registration form and lets ProductRegistrationViewModel read and move the
 * caret in the tbKey text box. The view model reads the caret through the GetTbKeyCaretIndex
 * delegate and moves it by raising SetTbKeyCaretIndex. Pressing Enter in the key box runs
 * registration. After rendering, the window size is derived from mainGrid.
 */
using WelnoVo.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ProductRegistrationControl.xaml
    /// </summary>
    public partial class ProductRegistrationControl : BaseUserControl
    {
        private ProductRegistrationViewModel myViewModel;

        public ProductRegistrationControl() : base("")
        {
            InitializeComponent();

            myViewModel = new ProductRegistrationViewModel(null, string.Empty);
            // Assigned with = as a single getter, while the setter below is attached to an event
            // with +=.
            myViewModel.GetTbKeyCaretIndex = GetTbKeyCaretIndex;
            myViewModel.SetTbKeyCaretIndex += SetTbKeyCaretIndex;

            DataContext = myViewModel;
        }
        public override void RefreshParentWindowSize()
        {
             // Pads mainGrid by 50 in width and 125 in height; for example, a 400 by 300 grid asks
             // for 450 by 425.
             SetWindowSize?.BeginInvoke(mainGrid.ActualWidth + 50.0d, mainGrid.ActualHeight + 125.0d, true, WindowState.Normal, null, null);
        }
        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }
        private void SetTbKeyCaretIndex(object theIndex, EventArgs theArgs)
        {
            // The index arrives as the sender and must be a boxed int; anything else is ignored.
            if(theIndex.GetType() != typeof(int))
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // -1 or an index past the end of the text puts the caret at the end: with text
                // "ABCD", 7 or -1 gives 4, while 2 stays 2.
                tbKey.CaretIndex = ((int)theIndex > tbKey.Text.Length || (int)theIndex == -1) ? tbKey.Text.Length : (int)theIndex;
            }));
        }

        private int GetTbKeyCaretIndex()
        {
            return tbKey.CaretIndex;
        }

        private void tbKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return is intercepted, so other keys reach the text box normally.
            if(!e.Key.Equals(Key.Return))
            {
                return;
            }

            // Marking the key handled in the preview stage stops Return from reaching the text
            // box's normal KeyDown handling.
            e.Handled = true;

            myViewModel.ProcessCommandRegister();
        }
    }
}

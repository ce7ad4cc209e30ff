/*
 * Replaces the standard message box with a modal window that shows the message, a system icon and
 * the asked-for buttons. Show builds the box, gives it an owner or centers it on screen, waits for
 * ShowDialog and returns the chosen result. The constructor first sets the result a close without
 * a button gives, then adds the buttons. Each button's click stores its own result and closes the
 * window.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace WelnoVo.Common.Windows
{
    /// <summary>
    ///     The program's message box: a scrollable, word-wrapped message with the icon and buttons asked for
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        private MessageBoxResult myResult;

        private CustomMessageBox(string theMessage, string theCaption, MessageBoxButton theButton, MessageBoxImage theIcon)
        {
            InitializeComponent();

            Title = theCaption;
            tbMessage.Text = theMessage;
            imgIcon.Source = GetIcon(theIcon);

            // Closing the window without a button answers as the box's cancel button would
            myResult = theButton == MessageBoxButton.OK ? MessageBoxResult.OK : theButton == MessageBoxButton.YesNo ? MessageBoxResult.No : MessageBoxResult.Cancel;

            // Must come after the default result is set: AddButton compares each result with it to
            // choose the cancel button.
            switch (theButton)
            {
                case MessageBoxButton.OK:
                    AddButton("OK", MessageBoxResult.OK, true);
                    break;
                case MessageBoxButton.OKCancel:
                    AddButton("OK", MessageBoxResult.OK, true);
                    AddButton("Cancel", MessageBoxResult.Cancel, false);
                    break;
                case MessageBoxButton.YesNo:
                    AddButton("Yes", MessageBoxResult.Yes, true);
                    AddButton("No", MessageBoxResult.No, false);
                    break;
                case MessageBoxButton.YesNoCancel:
                    AddButton("Yes", MessageBoxResult.Yes, true);
                    AddButton("No", MessageBoxResult.No, false);
                    AddButton("Cancel", MessageBoxResult.Cancel, false);
                    break;
            }
        }

        public static MessageBoxResult Show(Window theOwner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var theBox = new CustomMessageBox(messageBoxText, caption, button, icon);
            // WPF throws when an owner that has never been shown is set, so a hidden or missing
            // owner leaves the box centered on the screen.
            if (theOwner != null && theOwner.IsVisible)
                theBox.Owner = theOwner;
            else
                theBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            theBox.ShowDialog();
            return theBox.myResult;
        }

        private void AddButton(string theText, MessageBoxResult theResult, bool theIsDefault)
        {
            // Only the button whose result equals the close default, and is not OK, answers Esc.
            // For YesNo that is No, for OKCancel and YesNoCancel it is Cancel, and an OK-only box
            // has none.
            var theButton = new Button { Content = theText, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0), IsDefault = theIsDefault, IsCancel = theResult != MessageBoxResult.OK && theResult == myResult };
            theButton.Click += (s, e) => { myResult = theResult; Close(); };
            spButtons.Children.Add(theButton);
        }

        private static BitmapSource GetIcon(MessageBoxImage theIcon)
        {
            Icon theSystemIcon;
            // The alias values Hand, Stop, Exclamation and Asterisk share numbers with Error,
            // Warning and Information, so they map too; None gives no image.
            switch (theIcon)
            {
                case MessageBoxImage.Question:
                    theSystemIcon = SystemIcons.Question;
                    break;
                case MessageBoxImage.Error:
                    theSystemIcon = SystemIcons.Error;
                    break;
                case MessageBoxImage.Warning:
                    theSystemIcon = SystemIcons.Warning;
                    break;
                case MessageBoxImage.Information:
                    theSystemIcon = SystemIcons.Information;
                    break;
                default:
                    return null;
            }

            // Int32Rect.Empty converts the whole icon.
            return Imaging.CreateBitmapSourceFromHIcon(theSystemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}

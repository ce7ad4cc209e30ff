/*
 * Dialog content that runs an import through ImportViewModel and hands the imported clients back
 * to its host. Save calls RunImport. When the view model raises OnImportComplete, OnClose passes
 * GetImportedClients() to SaveCallBack and then lets the base class close. Clicking the
 * file-location text tries to open that path through the shell.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ImportControl.xaml
    /// </summary>
    public partial class ImportControl : BaseUserControl
    {
        private ImportViewModel myImportViewModel;

        public ImportControl() : base("")
        {
            InitializeComponent();

            // Created with no window and an empty name, matching the empty name given to the base
            // class.
            myImportViewModel = new ImportViewModel(null, "");
            DataContext = myImportViewModel;
            // Finishing the import goes straight through the close path, so the host's callback
            // runs as soon as the import completes.
            myImportViewModel.OnImportComplete += OnClose;
        }
        public override void RefreshParentWindowSize()
        {
           // Width is the label plus the path text box plus 400, at a fixed height of 300; for
           // example, widths of 120 and 300 request 820 by 300. Nothing happens if no
           // SetWindowSize handler is attached.
           SetWindowSize?.BeginInvoke(labelImportFileLocation.ActualWidth + tbImportFileLocation.ActualWidth + 400.0d, 300.0d, false, WindowState.Normal, null, null);
        }
        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        public override void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            myImportViewModel.RunImport();
        }
        public override void OnClose(object theSender, RoutedEventArgs theArgs)
        {
           
                // Runs before base.OnClose, so the host has the clients before the control closes;
                // it runs on every close, whether or not an import ran.
                SaveCallBack.Invoke(myImportViewModel.GetImportedClients(),null);
            
            base.OnClose(theSender, theArgs);
        }

        private void ImportFileLocation_MouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            try
            {
                // Process.Start opens the path with its associated program; any failure is logged
                // with a readable message and not rethrown.
                Process.Start(myImportViewModel.ImportFileLocationText);
            }
            catch (Exception anEx)
            {
                string aFriendlyMessage = String.Format("Something went wrong trying to open {0}.\n\nMake sure the file location is valid and try again", myImportViewModel.ImportFileLocationText);

                App.LogError(anEx, aFriendlyMessage, false);
            }
        }
    }
}

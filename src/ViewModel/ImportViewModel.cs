/*
 * Imports client files from a chosen directory and keeps the clients returned by every import run.
 * RunImport first validates the location, which fills the file list as a side effect, then hands
 * that list to the client controller with ImportResult as the callback. ImportResult appends each
 * batch to a shared list and asks whether to continue. Answering No raises OnImportComplete so the
 * owner can read the collected clients through GetImportedClients.
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using WelnoVo.Common.Controllers;

namespace WelnoVo.ViewModel
{
    public class ImportViewModel : BaseViewModel
    {
        /// <summary>
        /// Event Handler for Import Complete
        /// </summary>
        public EventHandler<RoutedEventArgs> OnImportComplete;
        /// <summary>
        /// Filled by ImportFileLocationValidated and read right afterwards by RunImport, so it
        /// holds the files from the latest validation.
        /// </summary>
        private string[] myFilesToImport;

        private string myImportFileLocationText;
        public string ImportFileLocationText
        {
            get => myImportFileLocationText;
            set
            {
                myImportFileLocationText = value;
                OnPropertyChanged(nameof(ImportFileLocationText));
            }
        }

        /// <summary>
        /// Grows across repeated imports in the same view model; only Init creates it, and nothing
        /// here clears it.
        /// </summary>
        private List<ClientModelExtended> myClientsImported;

        /// <summary>
        /// Constructor for the Import View Model.
        /// </summary>
        public ImportViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            Init();
        }

        private void Init()
        {
            myClientsImported = new List<ClientModelExtended>();
            ImportFileLocationText = App.DIRECTORY_DEFAULT_IMPORT;
        }

        /// <summary>
        /// Initiates the import process for client files.
        /// </summary>
        public void RunImport()
        {
            if (!ImportFileLocationValidated())
            {
                return;
            }

            // The controller reports its results through the ImportResult callback rather than a
            // return value.
            ClientsController.Instance.Import(myFilesToImport, ImportResult);
        }

        /// <summary>
        /// Takes the imported clients and notifies the User of how many were imported successfully.
        /// </summary>
        /// <param name="theImportedClients">A list of clients imported using the ClientsController.</param>
        private void ImportResult(List<ClientModelExtended> theImportedClients)
        {
            // Added before the prompt so the list already holds this batch if OnImportComplete
            // fires. The message counts only this batch, not the running total.
            myClientsImported.AddRange(theImportedClients);
            App.ClosePopup();

            if (App.ShowMessageBox(
                    "File Import", 
                    $"{theImportedClients.Count} client(s) imported successfully!\n\nWould you like to import more files?", 
                    MessageBoxImage.Asterisk,
                    MessageBoxButton.YesNo) is MessageBoxResult.No)
            {
                // Answering Yes leaves the view model as it is, ready for another RunImport call;
                // the event arguments are null.
                OnImportComplete?.Invoke(this, null);
            }
        }

        public List<ClientModelExtended> GetImportedClients()
        {
            // Returns the list itself rather than a copy, so later imports and any changes by the
            // caller show up in it.
            return myClientsImported;
        }

        /// <summary>
        /// Checks that the files were found in the specified import file location.
        /// </summary>
        /// <returns>TRUE if files were found; FALSE otherwise.</returns>
        private bool ImportFileLocationValidated()
        {
            string theErrorMsg = string.Empty;

            try
            {
                // Lists only files directly in the folder, not those in subfolders. A missing
                // folder, a file path or an empty string throws here and lands in one of the catch
                // blocks below.
                myFilesToImport = Directory.GetFiles(ImportFileLocationText);
                if (myFilesToImport is null || !myFilesToImport.Any())
                {
                    theErrorMsg = $"No files found to import.\n\nCheck the import file location and try again.\n\nImport file location: {ImportFileLocationText}";
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                theErrorMsg = $"Windows says the current PC user ({Environment.UserName}) lacks permission to access this file location.\n\nTry updating {Environment.UserName}'s system access permissions or enter a different file location.\n\n(See application error logs for details)";
                App.LogError(ex, theErrorMsg, false);
            }
            catch (Exception ex)
            {
                theErrorMsg = $"Invalid directory detected.\n\nTry re-entering the directory (should NOT contain any file names), or enter a new directory and try again.";
                App.LogError(ex, theErrorMsg, false);
            }

            // Every failure path sets a non-empty message, so an empty one means files were found.
            if (string.IsNullOrEmpty(theErrorMsg))
            {
                return true;
            }

            App.ShowMessageBox(
                "Invalid File Location",
                theErrorMsg,
                MessageBoxImage.Error,
                MessageBoxButton.OK);
            return false;
        }
    }
}

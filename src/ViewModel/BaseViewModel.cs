using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;

namespace WelnoVo.ViewModel
{
    /// <summary>
    ///     What every view model shares: property change notices, the busy spinner, the update message and the window
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// May be null; CloseWindow does nothing then.
        /// </summary>
        protected Window myWindow;
        private bool myIsBusy;
        private string myUpdateMessage;
        #endregion

        #region Properties
        public string WindowTitle { get; }

        /// <summary>
        /// Derived view models override this so ConfirmCloseWithChanges asks before closing.
        /// </summary>
        public virtual bool HasChanges => false;

        public bool IsBusy
        {
            get => myIsBusy;
            private set
            {
                myIsBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public string UpdateMessage
        {
            get => myUpdateMessage;
            protected set
            {
                myUpdateMessage = value;
                OnPropertyChanged("UpdateMessage");
            }
        }

        /// <summary>
        ///     Called with the view model as sender when an update message is to be shown
        /// </summary>
        public RoutedEventHandler OnDisplayUpdateMessage;

        /// <summary>
        ///     Called with the wait spinner's z-index as sender: 99 shows it, 0 hides it
        /// </summary>
        public EventHandler OnSetZIndex;
        #endregion

        #region Constructor
        protected BaseViewModel(Window theWindow, string theTitle)
        {
            myWindow = theWindow;
            WindowTitle = theTitle;
        }
        #endregion

        #region Methods
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///     Wiring that must happen after the view has subscribed to this view model
        /// </summary>
        public virtual void RegisterPostInitDependencies() { }

        protected void DisplayUpdateMessage(string theMessage)
        {
            UpdateMessage = theMessage;
            // The view model is the sender so the handler can read UpdateMessage.
            OnDisplayUpdateMessage?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        ///     Shows or hides the wait spinner and the wait cursor
        /// </summary>
        public void StartStopWaitSpinner(bool start)
        {
            IsBusy = start;
            OnSetZIndex?.Invoke(start ? 99 : 0, EventArgs.Empty);
            // Queued through the dispatcher so this can be called from any thread; the cursor
            // changes after this returns. With no Application.Current, only the cursor step is
            // skipped.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = start ? Cursors.Wait : null));
        }

        public void CloseWindow()
        {
            if (myWindow != null)
                myWindow.Dispatcher.BeginInvoke(new Action(() => myWindow.Close()));
        }

        /// <summary>
        ///     True when nothing is left unsaved, or the user agrees to lose it
        /// </summary>
        public bool ConfirmCloseWithChanges()
        {
            // Short-circuits, so no message box shows when there are no changes.
            return !HasChanges || App.ShowMessageBox("Close Without Saving?", "Oops, it looks like there are unsaved changes. Are you sure you want to close the window?\n\nAll changes will be lost.",
                MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        ///     Saves through the controller, then sets the result, writes the audit entry and calls back; tells the user when it did not save
        /// </summary>
        protected async Task SaveResultAsync<T>(IResult<T> theResult, bool theIsNew, Func<Task<T>> theSave, Func<T, bool> theIsSaved, string theName, string theBefore, Action theCallback)
        {
            // A save while the spinner shows, for any reason, including a load, is dropped without
            // a message.
            if (IsBusy)
                return;

            try
            {
                StartStopWaitSpinner(true);

                T theSaved = await theSave();
                // On failure theResult is left unchanged and theCallback is not called.
                if (!theIsSaved(theSaved))
                {
                    App.ShowMessageBox("Oops, that's not right.", $"For some reason the {theName} did not save properly.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.",
                        MessageBoxImage.Error);
                    return;
                }

                // Status is set first because the audit action text reads it, e.g. theName "note"
                // gives "note ADDED".
                theResult.Status = theIsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                App.AddAuditEntry($"{theName} {theResult.Status}", theBefore, theSaved.ToString());
                // Object is set only after the audit entry is written.
                theResult.Object = theSaved;
                theCallback?.Invoke();
            }
            catch (Exception ex)
            {
                // On an exception theResult is left unchanged and theCallback is not called.
                App.LogError(ex, $"An error occurred saving the {theName}: {ex.Message}", true);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        ///     Asks the user to confirm, deletes through the controller and writes an audit entry for each deleted item;
        ///     true when all were deleted
        /// </summary>
        protected async Task<bool> DeleteConfirmedAsync<T>(List<T> theItems, string theName, Func<List<T>, Task<List<T>>> theDelete)
        {
            // Null or empty: no prompt, and false.
            if (theItems == null || !theItems.Any())
                return false;

            if (App.ShowMessageBox($"Deleting {theName}(s)!", $"{theItems.Count} selected {theName}(s) will be permanently deleted.\n\nThis cannot be undone. Do you wish to proceed?",
                    MessageBoxImage.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return false;

            // The delete returns the items it could not delete.
            return ProcessDeleted(await theDelete(theItems).ConfigureAwait(false), theItems, theName);
        }

        /// <summary>
        ///     Copies the items to the clipboard, each followed by a blank line; asks for a selection when there is none
        /// </summary>
        protected void CopyToClipboard<T>(List<T> theItems, string theItemName)
        {
            if (theItems == null || !theItems.Any())
            {
                DisplayUpdateMessage($"Select one or more {theItemName}s to copy.");
                return;
            }

            // Each item's ToString followed by two newlines, e.g. items A and B give
            // "A\r\n\r\nB\r\n\r\n".
            Clipboard.SetText(string.Concat(theItems.Select(x => x + Environment.NewLine + Environment.NewLine)));
            DisplayUpdateMessage($"{theItems.Count} {theItemName}(s) copied to clipboard.");
        }

        /// <summary>
        ///     Leaves out the items in use, saying which, and asks to confirm deleting the others; returns the items to delete
        /// </summary>
        protected List<T> ConfirmDelete<T>(List<T> theItems, Func<T, bool> theIsInUse, Func<T, string> theDescription, string theItemsName)
        {
            // theIsInUse runs once per item.
            var theItemsInUse = theItems.Where(theIsInUse).ToList();
            if (theItemsInUse.Any())
                App.ShowMessageBox($"{theItemsName} In Use", $"The following {theItemsName.ToLower()} are in use and will not be deleted:\n\n{string.Join("\n", theItemsInUse.Select(x => " - " + theDescription(x)))}");

            // Except uses the items' own equality and also drops duplicates.
            var theItemsToDelete = theItems.Except(theItemsInUse).ToList();
            if (theItemsToDelete.Any() && App.ShowMessageBox("Confirm Delete", $"Are you sure you want to delete the {theItemsToDelete.Count} selected {theItemsName.ToLower()}?\n\nThis cannot be undone.", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                return theItemsToDelete;

            // Empty when every item is in use or the user declines.
            return new List<T>();
        }

        /// <summary>
        ///     The server returns the items it did not delete: true when it returned none, and each deletion goes to the
        ///     audit log; else the user is told the deletion may have failed
        /// </summary>
        protected bool ProcessDeleted<T>(List<T> theReturnedItems, List<T> theItems, string theAuditName)
        {
            // Null entries count as deleted, so a list of only nulls is success.
            if (theReturnedItems.Any(x => x != null))
            {
                App.ShowMessageBox("Deletion Error", $"The selected items ({theItems.Count}) may not have deleted successfully.\n\nRefresh the data to confirm expected data exists.", MessageBoxImage.Error);
                return false;
            }

            // The "before" text is the item's ToString; the "after" text is NO_DATA.
            theItems.ForEach(x => App.AddAuditEntry($"{theAuditName} DELETED", x.ToString(), Common.Constants.NO_DATA));
            return true;
        }
        #endregion

        #region Updater
        /// <summary>
        ///     A command that runs its action with the command parameter
        /// </summary>
        protected class Updater<T> : ICommand
        {
            private readonly Action<T> myAction;

            public Updater(Action<T> theAction)
            {
                myAction = theAction;
            }

            /// <summary>
            /// CanExecute is always true, so the event never needs to be raised.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter)
            {
                // A T is used as is, null becomes default(T), and anything else goes through
                // Convert.ChangeType, e.g. "5" to 5 for an int; a value that cannot be converted
                // throws.
                myAction(parameter is T theValue ? theValue : parameter == null ? default(T) : (T)Convert.ChangeType(parameter, typeof(T)));
            }
        }
        #endregion
    }
}

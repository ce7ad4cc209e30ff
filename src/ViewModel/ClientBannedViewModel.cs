/*
 * Drives a dialog for adding or editing a client ban by editing a copy of the ban record while a
 * second copy stays as the unchanged baseline. The constructor copies its inputs, decides new
 * versus existing from the record ID, and then Init seeds Result, the date presets, the default
 * dates and a one-item client list. Preset selections and the two set-to-today commands rewrite
 * BannedDate or ReOrientationDate and their display strings. SaveAsync validates, adds or updates
 * through ClientsController, writes an audit entry and fills Result. HasChanges compares the
 * working copy with the baseline and gates both saving and ConfirmCloseWithChanges.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    public class ClientBannedViewModel : BaseViewModel
    {
        /// <summary>
        /// Copy of the client, used only to fill the client list and the save error message.
        /// </summary>
        private ClientModelExtended myClient;
        /// <summary>
        /// Baseline copy that edits never touch, except that Init clears its ReOrientationDate for
        /// new items. HasChanges compares against it, and its ToString text is the "before" value
        /// in the audit entry.
        /// </summary>
        private BannedClientRelModel myOriginalBannedClient;
        /// <summary>
        /// Working copy that the dates, the reason and the save all operate on.
        /// </summary>
        private BannedClientRelModel myBannedClient;


        private bool myIsClientEditable;
        private List<string> myClients;
        private string mySelectedClient;
        private int mySelectedClientIndex;
        private string myBannedOnDisplayDate;
        private string myReorientatioDisplayDate;
        private List<string> myPresetDateRangeItems;
        private string mySelectedPresetDateRangeItem;
        private ICommand myCmdBannedOnDateSetToToday;
        private ICommand myCmdReorientationDateSetToToday;


        public override bool HasChanges
        {
            get
            {
                // True once the working copy no longer NonHashEquals the baseline. While it is
                // false, SaveAsync does nothing and ConfirmCloseWithChanges closes without asking.
                return !BannedClient.NonHashEquals(myOriginalBannedClient);
            }
        }

        public BannedClientRelModel BannedClient
        {
            get => myBannedClient;
            set
            {
                myBannedClient = value;
                OnPropertyChanged(nameof(BannedClient));
            }
        }
        public bool IsNew
        {
            get => myIsClientEditable;
            set
            {
                myIsClientEditable = value;
                OnPropertyChanged("IsClientEditable");
            }
        }
        public List<string> Clients
        {
            get => myClients;
            set
            {
                myClients = value;
                OnPropertyChanged(nameof(Clients));
            }
        }
        public string SelectedClient
        {
            get => mySelectedClient;
            set
            {
                mySelectedClient = value;

                OnPropertyChanged(nameof(SelectedClient));
            }
        }
        public int SelectedClientIndex
        {
            get => mySelectedClientIndex;
            set
            {
                mySelectedClientIndex = value;
                OnPropertyChanged(nameof(SelectedClientIndex));
            }
        }
        public string BannedOnDisplayDate
        {
            get => myBannedOnDisplayDate;
            set
            {
                myBannedOnDisplayDate = value;
                OnPropertyChanged(nameof(BannedOnDisplayDate));
            }
        }
        public string ReorientatioDisplayDate
        {
            get => myReorientatioDisplayDate;
            set
            {
                myReorientatioDisplayDate = value;
                OnPropertyChanged(nameof(ReorientatioDisplayDate));
            }
        }
        public List<string> PresetDateRangeItems
        {
            get => myPresetDateRangeItems;
            set
            {
                myPresetDateRangeItems = value;
                OnPropertyChanged(nameof(PresetDateRangeItems));
            }
        }
        public string SelectedPresetDateRangeItem
        {
            get => mySelectedPresetDateRangeItem;
            set
            {
                mySelectedPresetDateRangeItem = value;
                OnPropertyChanged(nameof(SelectedPresetDateRangeItem));

                // The preset logic reruns on every assignment, even one that repeats the current
                // value, and it runs after the change notification.
                ProcessSelectedPresetDateRangeItem();
            }
        }


        //-----------------------------
        // INTPUT:  Original banned item
        // OUTPUTT: Final banned item (don't alter original)
        //
        public IBannedClientResult Result { get; set; }


        #region Commands


        public ICommand CmdBannedOnDateSetToToday
        {
            // The command is created on first read and cached in the field, and its parameter is
            // ignored; the setter can replace it.
            get => myCmdBannedOnDateSetToToday ?? (myCmdBannedOnDateSetToToday = new Updater<object>(x => ProcessCommandBannedOnDateSetToToday()));
            set => myCmdBannedOnDateSetToToday = value;
        }
        public ICommand CmdReorientationDateSetToToday
        {
            get => myCmdReorientationDateSetToToday ?? (myCmdReorientationDateSetToToday = new Updater<object>(x => ProcessCommandReorientationDateSetToToday()));
            set => myCmdReorientationDateSetToToday = value;
        }


        #endregion


        // ========================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public ClientBannedViewModel(Window theWindow, string theTitle, ClientModelExtended theClient, BannedClientRelModel theBannedClientRel) 
            : base(theWindow, theTitle)
        {
            // Edits go to the copies, so the caller's objects stay as passed in until Result
            // reports back.
            myClient = new ClientModelExtended(theClient); // shallow copy
            myOriginalBannedClient = new BannedClientRelModel(theBannedClientRel); // shallow copy
            BannedClient = new BannedClientRelModel(theBannedClientRel); // shallow copy
            // A zero or negative ID means the record was never saved. BannedSaved uses the same
            // test to detect a failed save.
            IsNew = BannedClient.BannedClientRelID <= 0;

            // Init reads BannedClient and myOriginalBannedClient, so it must run after both are
            // assigned.
            Init();
        }
        // ========================================================================


        /// <summary>
        /// initilizes the VM
        /// </summary>
        private void Init()
        {
            try
            {
                // The spinner stops in the finally block even when an exception is logged.
                StartStopWaitSpinner(true);

                Result = CommonFactory.Instance.CreateBannedClientResult();
                // Until a save succeeds, Result points at the working copy; after that it points
                // at the saved record.
                Result.BannedClientRel = BannedClient;
                Result.Status = ResultStatus.NO_CHANGE;

                LoadDateRangePresets();
                SetDateTimeDefaultValues();
                LoadClients();
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message, false);
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }


        /// <summary>
        /// Loads the date range presets
        /// </summary>
        private void LoadDateRangePresets()
        {
            // "Select..." comes first and is the neutral choice, which falls through to the
            // default branch of GetPresetDateTiem and leaves BannedDate as it is.
            PresetDateRangeItems = new List<string>()
            {
                "Select...", "Today", "1 Week", "1 Month", "6 Months", "1 year"
            };
        }


        /// <summary>
        /// Sets the ban dates appropritely
        /// </summary>
        private void SetDateTimeDefaultValues()
        {
            // For an existing ban, choosing "Select..." keeps the stored BannedDate and only fills
            // BannedOnDisplayDate.
            if (BannedClient.BannedClientRelID > 0)
            {
                SelectedPresetDateRangeItem = "Select...";
                return;
            }

            // A new ban starts at the current time with no reorientation date.
            BannedClient.BannedDate = DateTime.Now;
            BannedClient.ReOrientationDate = null;

            // The baseline is cleared too, so both copies agree on ReOrientationDate.
            myOriginalBannedClient.ReOrientationDate = null;
            // Choosing "Today" sets BannedDate to the current time again and formats it for
            // display.
            SelectedPresetDateRangeItem = "Today";
        }


        /// <summary>
        /// load existing clients
        /// </summary>
        private void LoadClients()
        {
            // The list holds only the current client, and index 0 selects it.
            Clients = new List<string> { myClient.FullClientIdentifierReverse };
            SelectedClientIndex = 0;
        }


        /// <summary>
        /// Processes the date range selection
        /// </summary>
        private void ProcessSelectedPresetDateRangeItem()
        {
            BannedClient.BannedDate = GetPresetDateTiem();
            // The format gives the weekday name, the month name, a two-digit day and a four-digit
            // year, with no time.
            BannedOnDisplayDate = BannedClient.BannedDate.ToString("dddd, MMMM dd, yyyy");
        }


        /// <summary>
        /// Prcesses the date range preset item selection
        /// </summary>
        /// <returns></returns>
        private DateTime GetPresetDateTiem()
        {
            // Apart from "Today", each offset adds to the current BannedDate, so choices stack.
            // For example, from day D, "1 Week" gives D+7, and a later "1 Month" gives D+7 plus
            // one month, not D plus one month.
            switch (SelectedPresetDateRangeItem)
            {
                case "Today":
                    return DateTime.Now;
                case "1 Week":
                    return BannedClient.BannedDate.AddDays(7);
                case "1 Month":
                    return BannedClient.BannedDate.AddMonths(1);
                case "6 Months":
                    return BannedClient.BannedDate.AddMonths(6);
                case "1 year":
                    return BannedClient.BannedDate.AddYears(1);
                default:
                    return BannedClient.BannedDate;
            }
        }


        /// <summary>
        /// sets the banned on date to today
        /// </summary>
        private void ProcessCommandBannedOnDateSetToToday()
        {
            BannedClient.BannedDate = DateTime.Now;
            // Default ToString includes the time, unlike the long format that preset selections
            // use.
            BannedOnDisplayDate = BannedClient.BannedDate.ToString();
        }


        /// <summary>
        /// sets the reorientation date to today
        /// </summary>
        private void ProcessCommandReorientationDateSetToToday()
        {
            BannedClient.ReOrientationDate = DateTime.Now;
            // The value was just assigned, so the nullable is non-null here.
            ReorientatioDisplayDate = BannedClient.ReOrientationDate.ToString();
        }


        /// <summary>
        /// validates and saves the banned item
        /// </summary>
        public async void SaveAsync(Action theCallback)
        {
            try
            {
                // The checks short-circuit left to right, so the reason and date message boxes
                // appear only when the dialog is idle and has changes, and the date message
                // appears only after the reason check passes.
                if(IsBusy || !HasChanges || !ReasonValidated() || !DatesValidated())
                {
                    return;
                }

                StartStopWaitSpinner(true);

                // A single record goes in a one-item list. IsNew picks add or update, and the
                // returned list is expected to hold the saved record first.
                var savedBannedItem = IsNew
                    ? await ClientsController.Instance.AddBannedClientsAsync(new List<BannedClientRelModel> { BannedClient }).ConfigureAwait(false)
                    : await ClientsController.Instance.UpdateBannedClientsAsync(new List<BannedClientRelModel> { BannedClient }).ConfigureAwait(false);

                // On a failed save, Status stays as it was, so the finally block invokes the
                // callback only if an earlier call had already succeeded.
                if (!BannedSaved(savedBannedItem))
                {
                    return;
                }

                // Status is set before the audit entry, so an exception thrown by AddAuditEntry
                // still leaves ADDED or UPDATED.
                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                App.AddAuditEntry(string.Format("Banned Item {0}", Result.Status), myOriginalBannedClient.ToString(), savedBannedItem.First().ToString());

                // The saved record replaces the working copy in Result, so the caller receives the
                // stored version, including any ID assigned on add.
                Result.BannedClientRel = savedBannedItem.First();
            }
            catch (Exception ex)
            {
                // Exceptions from the controller or the audit call end here, and Result keeps the
                // Status it had reached.
                App.LogError(ex, "The following error occured while attempting to ban " + myClient.FullClientIdentifier + ".\n\n" + ex.Message + ".\n\n" + "Close this window. Confirm the ban was not actually added. If it did not add, try again.\n\n" + "If the problem persists, contact tech support.", true);
            }
            finally
            {
                StartStopWaitSpinner(false);
                // Status is never reset to NO_CHANGE. After one successful save, any later call
                // that reaches this point invokes the callback, including one that returned early.
                if (Result.Status == ResultStatus.ADDED || Result.Status == ResultStatus.UPDATED)
                {
                    theCallback?.Invoke();
                }
            }
        }


        /// <summary>
        /// checks required fields to ensure they have valid data
        /// </summary>
        private bool ReasonValidated()
        {
            // A null, empty or whitespace-only reason is rejected.
            if (string.IsNullOrEmpty(BannedClient.Reason?.Trim()))
            {
                App.ShowMessageBox("Missing Required Info", "A reason is required.\n\nPlease add and try again.", MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }

            return true;
        }


        /// <summary>
        /// checks the date to ensure they are valid
        /// </summary>
        private bool DatesValidated()
        {
            // Only the default DateTime.MinValue counts as missing, and ReOrientationDate is not
            // checked.
            if (BannedClient.BannedDate.Equals(DateTime.MinValue))
            {
                App.ShowMessageBox("Missing Required Info", "Banned On date is required.\n\nPlease add and try again.", MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }

            return true;
        }


        /// <summary>
        /// processes results
        /// </summary>
        /// <param name="theBannedClientRels"></param>
        /// <returns></returns>
        private bool BannedSaved(List<BannedClientRelModel> theBannedClientRels)
        {
            // something went wrong
            if (theBannedClientRels == null || !theBannedClientRels.Any() || theBannedClientRels.First().BannedClientRelID <= 0)
            {
                App.ShowMessageBox("Oops, that's not right.", "For some reason the Banned item did not save.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and contact tech support.", MessageBoxImage.Error, MessageBoxButton.OK);
                return false;
            }

            return true;
        }


        /// <summary>
        /// if there were changes prompt the user before closing
        /// </summary>
        /// <returns></returns>
        public bool ConfirmCloseWithChanges()
        {
            // With no changes, the window may close without a prompt.
            if (!HasChanges)
            {
                return true;
            }

            // Any answer other than Yes keeps the window open.
            return App.ShowMessageBox(
                        "Close Without Sending?",
                        "Oops, it looks like you've made some changes. Are you sure you want to close the window?\n\n"
                            + "All changes will be lost.",
                        MessageBoxImage.Question,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
    }
}

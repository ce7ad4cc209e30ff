/*
 * View model for a window that creates or edits one donation for a donor. The constructor keeps
 * the passed donation as the baseline and binds the UI to a copy. InitAsync then loads donation
 * types, picks a default type, creates a Result marked NO_CHANGE, loads the donor list and finally
 * aligns the baseline with any defaults. Donor and type selections write IDs and descriptions into
 * the copy. SaveAsync validates the copy, adds or updates it through DonorController, audits the
 * change and returns the saved donation through Result and a callback. HasChanges compares the
 * copy against the baseline to decide whether closing needs confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

using static WelnoVo.App;

namespace WelnoVo.ViewModel
{
    public class DonationViewModel : BaseViewModel
    {
        /// <summary>
        /// Compares the edited copy with the baseline via NonHashEquals; for a new donation,
        /// SetOriginalDonationData copies the init defaults into the baseline so a freshly opened
        /// window reports no changes.
        /// </summary>
        public override bool HasChanges => !Donation.NonHashEquals(myOriginalDonation);

        public List<string> Donors
        {
            get => myDonors;
            set
            {
                myDonors = value;
                OnPropertyChanged(nameof(Donors));
            }
        }
        public string SelectedDonor
        {
            get => mySelectedDonor;
            set
            {
                mySelectedDonor = value;
                OnPropertyChanged(nameof(SelectedDonor));
                // Choosing a donor immediately writes the donor ID parsed from the display string
                // into the edited donation.
                ProcessSelectedDonor();
            }
        }
        public int SelectedDonorIndex
        {
            get => mySelectedDonorIndex;
            set
            {
                mySelectedDonorIndex = value;
                OnPropertyChanged(nameof(SelectedDonorIndex));
            }
        }

        public List<string> DonationTypes
        {
            get => myDonationTypes;
            set
            {
                myDonationTypes = value;
                OnPropertyChanged(nameof(DonationTypes));
            }
        }
        public string SelectedDonationType
        {
            get => mySelectedDonationType;
            set
            {
                mySelectedDonationType = value;
                OnPropertyChanged(nameof(SelectedDonationType));
                // Replaces the donation's type ID, Description and SubDescription with the chosen
                // type's defaults, so any typed description is overwritten; Donation is then
                // re-raised so bindings to its fields refresh.
                ProcessSelectedDonationType();
                OnPropertyChanged(nameof(Donation));
            }
        }
        public int SelectedDonationTypeIndex
        {
            get => mySelectedDonationTypeIndex;
            set
            {
                mySelectedDonationTypeIndex = value;
                OnPropertyChanged(nameof(SelectedDonationTypeIndex));
            }
        }

        public DonationModel Donation
        {
            get => myDonation;
            set
            {
                myDonation = value;
                OnPropertyChanged(nameof(Donation));
                // DonationValue reads through Donation, so replacing the donation must also
                // refresh the formatted value.
                OnPropertyChanged(nameof(DonationValue));
            }
        }
        public string DonationDateDisplayDate
        {
            get => myDonationDateDisplayDate;
            set
            {
                myDonationDateDisplayDate = value;
                OnPropertyChanged(nameof(DonationDateDisplayDate));
            }
        }

        public Visibility DonationLoadingVisibility
        {
            get => myDonationLoadingVisibility;
            set
            {
                myDonationLoadingVisibility = value;
                OnPropertyChanged(nameof(DonationLoadingVisibility));
            }
        }
        public bool DonationLoadingIsEnabled
        {
            get => myDonationLoadingIsEnabled;
            set
            {
                myDonationLoadingIsEnabled = value;
                OnPropertyChanged(nameof(DonationLoadingIsEnabled));
            }
        }

        /// <summary>
        /// Null-safe, unlike Description and SubDescription below, which dereference Donation
        /// directly and rely on the constructor having set it.
        /// </summary>
        public string Title => Donation?.Description ?? string.Empty;
        public string SubTitle => Donation?.SubDescription ?? string.Empty;

        public string Description
        {
            get => Donation.Description;
            set
            {
                // Title reads the same field, so it is raised alongside Description;
                // SubDescription and SubTitle below pair up the same way.
                Donation.Description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(Title));
            }
        }
        public string SubDescription
        {
            get => Donation.SubDescription;
            set
            {
                Donation.SubDescription = value;
                OnPropertyChanged(nameof(SubDescription));
                OnPropertyChanged(nameof(SubTitle));
            }
        }

        public string DonationValue
        {
            // With no donation, shows zero formatted as currency in the current culture.
            get => Donation?.ValueFormatted ?? string.Format("{0:c}", 0);
            set
            {
                try
                {
                    // Strips the dollar sign before parsing, e.g. "$12.50" becomes 12.50m and an
                    // empty entry clears Value to null. A parse failure is swallowed and leaves
                    // Value unchanged, yet both notifications still fire so the field is redrawn
                    // from ValueFormatted.
                    string asItWas = value.Replace("$", string.Empty);
                    Donation.Value = !string.IsNullOrEmpty(asItWas) ? decimal.Parse(asItWas) : (decimal?)null;
                }
                catch { }

                OnPropertyChanged(nameof(DonationValue));
                OnPropertyChanged(nameof(Donation));
            }
        }

        public ICommand CmdDonationDateSetToToday
        {
            // Commands are created on first access and cached; the command parameter is ignored by
            // both handlers.
            get => myCmdDonationDateSetToToday ??
                (myCmdDonationDateSetToToday = new Updater<object>((x) => { ProcessCmdDonationDateSetToToday(); }));
            set => myCmdDonationDateSetToToday = value;
        }
        public ICommand CmdAddDonor
        {
            get => myCmdAddDonor ??
                (myCmdAddDonor = new Updater<DonationModel>((x) => { ProcessCmdAddDonor(); }));
            set => myCmdAddDonor = value;
        }

        #region Private BackingFields

        /// <summary>
        /// Donor the window was opened for; its DonorID decides which entry LoadDonorsAsync
        /// preselects.
        /// </summary>
        private DonorModel myDonor;
        private List<string> myDonors;
        private string mySelectedDonor;
        private int mySelectedDonorIndex;

        private List<string> myDonationTypes;
        private string mySelectedDonationType;
        private int mySelectedDonationTypeIndex;

        /// <summary>
        /// Baseline for HasChanges and the before-text of the audit entry; for new donations it is
        /// filled with defaults during init.
        /// </summary>
        private DonationModel myOriginalDonation;
        private DonationModel myDonation;
        private string myDonationDateDisplayDate;

        private Visibility myDonationLoadingVisibility;
        private bool myDonationLoadingIsEnabled;

        private ICommand myCmdDonationDateSetToToday;
        private ICommand myCmdAddDonor;
        #endregion

        /// <summary>
        /// An ID of zero or less means the donation has not been stored yet, which selects Add over
        /// Update when saving.
        /// </summary>
        private bool IsNew => Donation.DonationID <= 0;

        /// <summary>
        /// Read by the caller once the window is done; Status stays NO_CHANGE unless a save
        /// succeeds.
        /// </summary>
        public IResult<DonationModel> Result { get; set; }

        #region Constructor

        public DonationViewModel(Window theWindow, string theTitle, DonorModel theDonor, DonationModel theDonation) : base(theWindow, theTitle)
        {
            myDonor = theDonor;

            myOriginalDonation = theDonation;
            // Edits go to a copy so the original object stays usable as the unchanged baseline.
            Donation = new DonationModel(theDonation);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: types are loaded and a default selected before donors, because FinishInit
        /// reads SelectedDonationType. Any exception, including from the awaited donor load, is
        /// caught and logged here, and the spinner is hidden in every case.
        /// </summary>
        public async void InitAsync()
        {
            try
            {
                SetDonationLoadingSpinner(true);

                LoadDonationTypes();
                SetDefaultDonationType();

                Result = CommonFactory.Instance.CreateResultObject<DonationModel>();
                Result.Object = Donation;
                Result.Status = ResultStatus.NO_CHANGE;

                // FinishInit is passed as a callback so it runs only after the donor list exists
                // and an index is selected.
                await LoadDonorsAsync(theFinishInit: () => FinishInit()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                App.LogError(ex, $"Oops, looks like we goofed up loading the donation window.\n\nError: {ex.Message}\n\nClose the window and try that again.\n" +
                    "\nIf the problem persists, contact tech support.", false);
            }
            finally
            {
                SetDonationLoadingSpinner(false);
            }
        }

        private async Task LoadDonorsAsync(Action theFinishInit = null)
        {
            List<DonorModel> donors = await DonorController.Instance.GetAllDonorsAsync()
                .ConfigureAwait(false);

            // The donor with ID 1 is taken out before sorting and reinserted at the top, e.g.
            // entries C, ID-1 donor, A become ID-1 donor, A, C.
            DonorModel anonymous = donors.FirstOrDefault(x => x.DonorID == 1);
            if (anonymous != null)
            {
                _ = donors.Remove(anonymous);
            }

            Donors = donors.Select(x => x.FullIdentifierReverse).OrderBy(x => x).ToList();
            if (anonymous != null)
            {
                Donors.Insert(0, anonymous.FullIdentifierReverse);
            }

            // For a specific donor, its display string is looked up in the list; after
            // ConfigureAwait(false) this may be off the UI thread, so the index is set through the
            // Dispatcher. Otherwise the first entry is selected, which is the ID-1 donor when it
            // exists.
            if (myDonor.DonorID > 1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SelectedDonorIndex = Donors.IndexOf(donors.FirstOrDefault(x => x.DonorID == myDonor.DonorID)?.FullIdentifierReverse ?? string.Empty);
                });

                theFinishInit?.Invoke();
            }
            else
            {
                SelectedDonorIndex = 0;
                theFinishInit?.Invoke();
            }
        }

        /// <summary>
        /// Runs after donor selection so the baseline mirrors the defaults, then re-raises Donation
        /// so bound fields refresh.
        /// </summary>
        private void FinishInit()
        {
            SetOriginalDonationData();
            OnPropertyChanged(nameof(Donation));
        }

        private void LoadDonationTypes()
        {
            // Display strings embed the type ID; the GetDonationType... extension methods parse
            // ID, description and subdescription back out of them.
            DonationTypes = App.DonationTypes
                .Select(x => x.FullDescriptionWithID)
                .ToList();
        }

        public async Task SaveAsync(Action theCallback)
        {
            // A save already in progress makes this call a no-op.
            if (IsBusy) { return; }

            try
            {
                SetDonationLoadingSpinner(true);

                // Failed validation hides the spinner and returns before any save call is made.
                if (!RequiredFieldsValidated()) 
                { 
                    SetDonationLoadingSpinner(false); 
                    return; 
                }

                SetDonationLoadingSpinner(true);

                // After ConfigureAwait(false) the rest may run off the UI thread, which is why the
                // spinner helper marshals to the Dispatcher.
                DonationModel returnedDonation = IsNew ?
                    await DonorController.Instance.AddDonationAsync(Donation).ConfigureAwait(false) :
                    await DonorController.Instance.UpdateDonationAsync(Donation).ConfigureAwait(false);
                // On failure a message is shown, Result is left untouched and the callback is not
                // invoked; finally still hides the spinner.
                if (!IsSaved(returnedDonation)) { return; }

                Result.Status = IsNew ?
                    ResultStatus.ADDED :
                    ResultStatus.UPDATED;
                // The status enum is interpolated by name, giving labels such as "Donation ADDED".
                App.AddAuditEntry($"Donation {Result.Status}", myOriginalDonation.ToString(), returnedDonation.ToString());

                Result.Object = returnedDonation;

                theCallback?.Invoke();
            }
            finally
            {
                SetDonationLoadingSpinner(false);
            }
        }

        private bool RequiredFieldsValidated()
        {
            // A null Value fails the lifted comparison with zero, and DateTime.MinValue counts as
            // an unset date.
            if (Donation != null && Donation.DonorID > 0 && Donation.DonationTypeID > 0 &&
                Donation.Value > 0 && !string.IsNullOrEmpty(Donation.Description) &&
                !string.IsNullOrEmpty(Donation.SubDescription) && !Donation.DonationDate.Equals(DateTime.MinValue))
            {
                return true;
            }

            _ = App.ShowMessageBox("Required Data Missing", "Oops, it looks like one or more of the following fields are missing data.\n\n\t- Donor\n\t- Donation Type\n\t- Value\n\t- Description\n\t- " +
                "Sub Description\n\t- Donation Date\n\nDonation not saved.", MessageBoxImage.Asterisk, MessageBoxButton.OK);

            return false;
        }

        private bool IsSaved(DonationModel theDonation)
        {
            // A missing returned donation or one without a positive ID is treated as a failed
            // save.
            if (theDonation != null && theDonation.DonationID > 0)
            {
                return true;
            }

            _ = App.ShowMessageBox("Oops, that's not right.", "For some reason the donation did not save properly.\n\nPlease try that again.\n\nIf the problem persists, check the application error logs and " +
                "contact tech support.", MessageBoxImage.Error, MessageBoxButton.OK);
            return false;
        }

        #region Event Handlers

        /// <summary>
        /// Marshals to the UI thread so it can be called after non-UI awaits; Hidden keeps the
        /// spinner's layout space, and the enabled flag follows visibility.
        /// </summary>
        private void SetDonationLoadingSpinner(bool theIsVisible)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                DonationLoadingVisibility = theIsVisible ?
                    Visibility.Visible :
                    Visibility.Hidden;
                DonationLoadingIsEnabled = theIsVisible;
            });
        }

        private void ProcessSelectedDonor()
        {
            Donation.DonorID = SelectedDonor.GetDonorIDFromFullIdentifierReverse();
        }

        /// <summary>
        /// New donations get the first configured type; First throws if no type matches, which
        /// InitAsync's catch logs. Setting SelectedDonationType overwrites the descriptions with
        /// the type defaults, so existing donations restore their saved texts afterwards.
        /// </summary>
        public void SetDefaultDonationType()
        {
            if (myOriginalDonation.DonationID <= 0)
            {
                myOriginalDonation.DonationTypeID = App.DonationTypes.First().DonationTypeID;
            }

            SelectedDonationType = App.DonationTypes.First(x => x.DonationTypeID == myOriginalDonation.DonationTypeID).FullDescriptionWithID;

            if (myOriginalDonation.DonationID > 0)
            {
                Description = myOriginalDonation.Description;
                SubDescription = myOriginalDonation.SubDescription;
            }
        }

        /// <summary>
        /// DonorID 1 matches the default first-entry selection made for new donations.
        /// </summary>
        private void SetOriginalDonationData()
        {
            if (myOriginalDonation.DonationID <= 0)
            {
                myOriginalDonation.DonorID = 1;
                myOriginalDonation.DonationTypeID = SelectedDonationType.GetDonationTypeIDFromFullDescription();
                myOriginalDonation.Description = SelectedDonationType.GetDonationDescriptionFromFullDescription();
                myOriginalDonation.SubDescription = SelectedDonationType.GetDonationSubDescriptionFromFullDescription();
            }
        }

        private void ProcessSelectedDonationType()
        {
            Donation.DonationTypeID = SelectedDonationType.GetDonationTypeIDFromFullDescription();
            Description = SelectedDonationType.GetDonationDescriptionFromFullDescription();
            SubDescription = SelectedDonationType.GetDonationSubDescriptionFromFullDescription();
        }

        private void ProcessCmdDonationDateSetToToday()
        {
            // Uses local time; the display string is formatted with the current culture.
            Donation.DonationDate = DateTime.Now;
            DonationDateDisplayDate = Donation.DonationDate.ToString();
            OnPropertyChanged(nameof(Donation));
        }

        /// <summary>
        /// Opens the donor editor with a blank donor; DonorResult receives the outcome.
        /// </summary>
        private void ProcessCmdAddDonor()
        {
            DonorModel newDonor = new DonorModel()
            {
                ImageSource = "user.png",
                CreateDate = DateTime.Now
            };


            ShowPopup(Common.Enums.Views.DONOR, newDonor, DonorResult, null);
        }

        private void DonorResult(object theSender, EventArgs theArgs)
        {
            // Only a result that reports a change triggers the message and a list refresh.
            if (theSender is IResult<DonorModel> result && !result.Status.Equals(ResultStatus.NO_CHANGE))
            {
                DisplayUpdateMessage($"Donor ({result.Object.FullIdentifierReverse}) added!");

                // Not awaited, so the handler returns while the donor list reloads.
                _ = UpdateDonorsAsync(result.Object);
            }
        }

        private async Task UpdateDonorsAsync(DonorModel theNewDonor)
        {
            // Reloads without the finish callback, leaving the baseline untouched; the new donor
            // is then selected, which writes its ID into the donation.
            await LoadDonorsAsync().ConfigureAwait(false);

            Application.Current.Dispatcher.Invoke(() =>
            {
                SelectedDonor = theNewDonor.FullIdentifierReverse;
            });
        }

        #endregion

        public bool ConfirmCloseWithChanges()
        {
            // Without changes the window may close without asking; otherwise only a Yes answer
            // allows it.
            if (!HasChanges) { return true; }

            MessageBoxResult result = App.ShowMessageBox("Close Without Saving?", "Oops, it looks like there are unsaved changes. Are you " +
                "sure you want to close the window?\n\nAll changes will be lost.", MessageBoxImage.Question, MessageBoxButton.YesNo);

            return result.Equals(MessageBoxResult.Yes);
        }
        #endregion
    }
}

/*
 * Backs an edit window for one activity type. The constructor keeps a copy of the supplied model
 * as a fixed baseline, and Init gives the window a second copy to edit. SaveAsync first checks the
 * description. If the edited copy's ToString text matches the baseline, it skips the store.
 * Otherwise it adds or updates through SystemDataController and records the status, an audit entry
 * and the saved object in Result. ConfirmCloseWithChanges uses the same text comparison to decide
 * whether closing needs the user's confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;

namespace WelnoVo.ViewModel
{
    public class ActivityTypeViewModel : BaseViewModel
    {
        #region Fields, Getters & Setters

        /// <summary>
        /// Baseline copy that is never edited after construction. It is compared against to detect
        /// changes and supplies the "before" text of the audit entry.
        /// </summary>
        private ActivityTypeModel myOriginalActivityType;

        #region ActivityType Property

        private ActivityTypeModel myActivityType;
        public ActivityTypeModel ActivityType
        {
            get { return myActivityType; }
            set
            {
                myActivityType = value;
                OnPropertyChanged("ActivityType");
            }
        }

        public string Description
        {
            get { return ActivityType.Description; }
            set
            {
                ActivityType.Description = value;
                OnPropertyChanged("Description");
            }
        }

        public bool Is3rdParty
        {
            get { return ActivityType.Is3rdParty; }
            set
            {
                ActivityType.Is3rdParty = value;
                OnPropertyChanged("Is3rdParty");
            }
        }

        #endregion

        #region Result property
        public IResult<ActivityTypeModel> Result { get; set; }
        #endregion


        /// <summary>
        /// An ID of zero or below means the record has not been stored yet. If ActivityType is
        /// null, the lifted comparison yields false, so it is treated as existing.
        /// </summary>
        private bool IsNew => ActivityType?.ActivityTypeID <= 0;

        #endregion

        #region Constructors

        public ActivityTypeViewModel(Window theWindow, string theTitle,
            ActivityTypeModel theActivityType) : base(theWindow, theTitle)
        {
            StartStopWaitSpinner(true);
            myOriginalActivityType = new ActivityTypeModel(theActivityType);
            Init();
            StartStopWaitSpinner(false);
        }

        #endregion

        #region Private, Protected, Internal Methods

        private void Init()
        {
            ActivityType = new ActivityTypeModel(myOriginalActivityType);
            Result = CommonFactory.Instance.CreateResultObject<ActivityTypeModel>();
            // Result stays at NO_CHANGE unless a save succeeds, so a caller reading it after the
            // window closes knows whether anything needs applying.
            Result.Status = ResultStatus.NO_CHANGE;
        }
        #endregion

        #region Public Methods

        public async Task SaveAsync(Action theSaveCallback = null)
        {
            StartStopWaitSpinner(true);

            if (!RequiredFieldsValidated())
            {
                StartStopWaitSpinner(false);
                return;
            }

            // With nothing changed, the callback still runs so the window can close, but the store
            // is not called and Result keeps NO_CHANGE.
            if (!CheckIfHasChanges())
            {
                theSaveCallback?.Invoke();
                StartStopWaitSpinner(false);
                return;
            }

            try
            {
                // Both controller calls take and return lists. Only the first returned element is
                // used as the saved record.
                var result = IsNew
                    ? await SystemDataController.Instance.AddActivityTypes(new List<ActivityTypeModel> { ActivityType })
                        .ConfigureAwait(false)
                    : await SystemDataController.Instance.UpdateActivityTypes(new List<ActivityTypeModel> { ActivityType })
                        .ConfigureAwait(false);

                var newActivityType = result.First();

                // On a failed save, IsSaved has already shown the error. The finally block still
                // stops the spinner, and Result and the callback are left untouched.
                if (!IsSaved(newActivityType))
                {
                    return;
                }

                Result.Status = IsNew ? ResultStatus.ADDED : ResultStatus.UPDATED;
                // The "before" text comes from the untouched baseline and the "after" text from
                // the object the controller returned, not from the edited copy.
                App.AddAuditEntry($"ActivityType {Result.Status}", myOriginalActivityType.ToString(), newActivityType.ToString());
                Result.Object = newActivityType;
                // The callback is reached only after a confirmed save or when there are no
                // changes. It never runs after failed validation.
                theSaveCallback?.Invoke();
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        private bool CheckIfHasChanges()
        {
            // The static Equals tolerates null on either side. Two nulls count as no change.
            return !Equals(ActivityType?.ToString(), myOriginalActivityType?.ToString());
        }

        private bool RequiredFieldsValidated()
        {
            if (ActivityType != null && !string.IsNullOrEmpty(ActivityType.Description))
            {
                return true;
            }

            App.ShowMessageBox("Required Data Missing",
                "The Description field is required.\n\nPlease enter a description and try again.",
                MessageBoxImage.Asterisk);

            return false;
        }

        public bool ConfirmCloseWithChanges()
        {
            if (Equals(ActivityType?.ToString(), myOriginalActivityType?.ToString()))
            {
                // No changes -- it is ok to close the window without asking for confirmation
                return true;
            }


            // When there are changes, ask the user if they want to discard all changes and close the window

            return App.ShowMessageBox("Close Without Saving?",
                "Oops, it looks like there are unsaved changes. Are you sure you want to close the window?\n\nAll changes will be lost.",
                MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private bool IsSaved(ActivityTypeModel theActivityType)
        {
            // A returned model with a positive ID is taken as proof the store accepted it.
            if (theActivityType != null && theActivityType.ActivityTypeID > 0)
            {
                return true;
            }

            App.ShowMessageBox("Oops, that's not right.",
                "For some reason changes did not save. Please try that again.\n\nIf the problem persists, check the application error logs and contact tech support.",
                MessageBoxImage.Error);
            return false;
        }
        #endregion
    }
}

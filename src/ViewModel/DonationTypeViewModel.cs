/*
 * Backs a window that adds or edits one donation type. The constructor keeps the type as given,
 * and Init builds an editable DonationType and a Result that starts as NO_CHANGE and points at it.
 * SaveAsync requires Description and SubDescription, then hands the add or update to
 * SaveResultAsync; CancelConfirmed asks before dropping unsaved edits.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel
{
    public class DonationTypeViewModel : BaseViewModel
    {
        #region Member Variables 

        // Used to track changes
        private DonationTypeModel myOriginalDonationType;

        /// <summary>
        /// The editable model that Description, SubDescription and Result.Object all refer to.
        /// </summary>
        private DonationTypeModel myDonationType;

        #endregion Member Variables 

        #region Properties 

        /// <summary>
        /// True once DonationType differs from the type as given, by NonHashEquals.
        /// </summary>
        public override bool HasChanges => DonationType.NonHashEquals(myOriginalDonationType) == false;

        /// <summary>
        /// The entered/edited donation type
        /// </summary>
        public DonationTypeModel DonationType
        {
            get { return myDonationType; }
            set
            {
                myDonationType = value;
                OnPropertyChanged("DonationType");
            }
        }

        /// <summary>
        /// The donationType.Description property
        /// </summary>
        public string Description
        {
            get => DonationType.Description;
            set
            {
                // Writes straight into DonationType and raises a change only under this property's
                // name.
                DonationType.Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The donationType.SubDescription property
        /// </summary>
        public string SubDescription
        {
            get => DonationType.SubDescription;
            set
            {
                DonationType.SubDescription = value;
                OnPropertyChanged("SubDescription");
            }
        }

        /// <summary>
        /// Set if the donation type is new
        /// </summary>
        private bool IsNew => DonationType.DonationTypeID <= 0;

        /// <summary>
        /// The result of this ViewModel - the added or updated donation type
        /// </summary>
        public IResult<DonationTypeModel> Result { get; set; }

        #endregion Properties 

        #region Construction 

        public DonationTypeViewModel(Window theWindow, string theTitle, DonationTypeModel theDonationType)
            : base(theWindow, theTitle)
        {
            myOriginalDonationType = new DonationTypeModel(theDonationType);

            // Init needs myOriginalDonationType already set, since it builds DonationType from it.
            Init();
        }

        #endregion Construction 

        #region Methods 

        /// <summary>
        /// Setup the viewmodel
        /// </summary>
        private void Init()
        {
            // DonationType must exist before Result.Object is pointed at it.
            DonationType = new DonationTypeModel(myOriginalDonationType);
            Result = CommonFactory.Instance.CreateResultObject<DonationTypeModel>();

            Result.Object = DonationType;
            Result.Status = Common.Enums.ResultStatus.NO_CHANGE;
        }

        /// <summary>
        /// Save the Donation Type (if valid)
        /// </summary>
        /// <param name="theCallback"></param>
        public async Task SaveAsync(Action theCallback)
        {
            // Confirm all the new fields have been filled out properly
            if (ValidateRequiredFields() == false)
            {
                // Returns without calling theCallback when a field is missing.
                return;
            }

            // The list is built once; the lambda reads IsNew when SaveResultAsync runs it,
            // choosing add or update.
            var theDonationTypes = new List<DonationTypeModel> { DonationType };
            // SaveResultAsync gets the result, whether the type is new, the save itself returning
            // the first saved model, a check that accepts only a non-null model with a positive
            // ID, a label, the original's text and the callback.
            await SaveResultAsync(Result, IsNew, async () => (IsNew
                    ? await SystemDataController.Instance.AddDonationTypesAsync(theDonationTypes).ConfigureAwait(false)
                    : await SystemDataController.Instance.UpdateDonationTypesAsync(theDonationTypes).ConfigureAwait(false)).FirstOrDefault(),
                x => x != null && x.DonationTypeID > 0, "Donation Type", myOriginalDonationType.ToString(), theCallback);
        }

        /// <summary>
        /// Check if Description and SubDescription are filled out.
        /// Required for all donation type record updates
        /// </summary>
        /// <returns></returns>
        private bool ValidateRequiredFields()
        {
            // IsNullOrEmpty lets whitespace through: a Description of ' ' passes.
            if (string.IsNullOrEmpty(DonationType.Description) == false
                && string.IsNullOrEmpty(DonationType.SubDescription) == false)
            {
                return true;
            }

            App.ShowMessageBox("Required Data Missing", $"Oops, it looks like one or more of the following fields are missing data.\n\n\t- Description\n\t- Sub Description\n\nDonation Type not saved.", MessageBoxImage.Information, MessageBoxButton.OK);

            return false;
        }

        public bool CancelConfirmed()
        {
            if (!HasChanges)
            {
                // Nothing to lose, so closing needs no question.
                return true;
            }

            // Only a Yes answer allows closing; No keeps the edits.
            return App.ShowMessageBox("Wait!", "Any changes made will be lost." + Environment.NewLine + Environment.NewLine
                + "Still wish to continue?", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        #endregion Methods 
    }
}

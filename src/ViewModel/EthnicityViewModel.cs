/*
 * Backs a popup that adds or edits one ethnicity. It keeps the ethnicity as given and an editable
 * Ethnicity, and sets up a Result as NO_CHANGE pointing at the edited model. SaveAsync requires
 * only a Name before handing the add or update to SaveResultAsync; CancelConfirmed asks before
 * dropping unsaved edits.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Enums;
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
    /// <summary>
    /// The view model of the Ethnicity (race) popup: adds or edits one ethnicity.
    /// </summary>
    public class EthnicityViewModel : BaseViewModel
    {
        #region Member Variables

        // Used to track changes
        private EthnicityModel myOriginalEthnicity;

        /// <summary>
        /// The editable model that Name, Description and Result.Object refer to.
        /// </summary>
        private EthnicityModel myEthnicity;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// True once Ethnicity differs from the original, by NonHashEquals.
        /// </summary>
        public override bool HasChanges => Ethnicity.NonHashEquals(myOriginalEthnicity) == false;

        /// <summary>
        /// The entered/edited ethnicity
        /// </summary>
        public EthnicityModel Ethnicity
        {
            get { return myEthnicity; }
            set
            {
                myEthnicity = value;
                OnPropertyChanged("Ethnicity");
            }
        }

        public string Name
        {
            get => Ethnicity.Name;
            set
            {
                // Writes straight into Ethnicity and raises a change only under this property's
                // name.
                Ethnicity.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get => Ethnicity.Description;
            set
            {
                Ethnicity.Description = value;
                OnPropertyChanged("Description");
            }
        }

        private bool IsNew => Ethnicity.EthnicityID <= 0;

        /// <summary>
        /// The result of this ViewModel - the saved ethnicity and whether it was added or updated
        /// </summary>
        public IResult<EthnicityModel> Result { get; set; }

        #endregion Properties

        #region Construction

        public EthnicityViewModel(Window theWindow, string theTitle, EthnicityModel theEthnicity)
            : base(theWindow, theTitle)
        {
            myOriginalEthnicity = new EthnicityModel(theEthnicity);
            // Ethnicity must be set before Result.Object is pointed at it below.
            Ethnicity = new EthnicityModel(myOriginalEthnicity);

            Result = CommonFactory.Instance.CreateResultObject<EthnicityModel>();
            Result.Object = Ethnicity;
            Result.Status = ResultStatus.NO_CHANGE;
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Save the Ethnicity (if valid)
        /// </summary>
        public async Task SaveAsync(Action theCallback)
        {
            // Only Name is required; Description may be empty, and whitespace passes
            // IsNullOrEmpty.
            if (string.IsNullOrEmpty(Ethnicity.Name))
            {
                App.ShowMessageBox("Required Data Missing", "Oops, it looks like the Name is missing.\n\nRace not saved.", MessageBoxImage.Information, MessageBoxButton.OK);
                // Returns without calling theCallback.
                return;
            }

            var theEthnicities = new List<EthnicityModel> { Ethnicity };
            // The lambda picks add or update by IsNew when it runs, and only a non-null model with
            // a positive ID counts as saved.
            await SaveResultAsync(Result, IsNew, async () => (IsNew
                    ? await SystemDataController.Instance.AddEthnicitiesAsync(theEthnicities).ConfigureAwait(false)
                    : await SystemDataController.Instance.UpdateEthnicitiesAsync(theEthnicities).ConfigureAwait(false)).FirstOrDefault(),
                x => x != null && x.EthnicityID > 0, "Ethnicity", myOriginalEthnicity.ToString(), theCallback);
        }

        public bool CancelConfirmed()
        {
            if (!HasChanges)
            {
                // With no edits, closing needs no question.
                return true;
            }

            // Only Yes allows closing.
            return App.ShowMessageBox("Wait!", "Any changes made will be lost.\n\nStill wish to continue?", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        #endregion Methods
    }
}

/*
 * Backs the popup that adds or edits one volunteer time clock entry. The view edits a new
 * VolunteerTimeClockModel built from the given entry. The given entry is kept to detect changes
 * and to describe the entry on save. TimeIn and TimeOut write through to the edited entry and
 * refresh the shown duration. An entry whose TimeClockID is zero or less is added; any other entry
 * is updated.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace WelnoVo.ViewModel
{
    public class TimeClockEntryViewModel : BaseViewModel
    {
        #region Member Variables

        // Used to track changes
        private VolunteerTimeClockModel myOriginalTimeClockEntry;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Compares the edited entry with the entry passed to the constructor.
        /// </summary>
        public override bool HasChanges => !TimeClockEntry.NonHashEquals(myOriginalTimeClockEntry);

        public VolunteerModel Volunteer { get; }

        /// <summary>
        /// The entered/edited time clock entry
        /// </summary>
        public VolunteerTimeClockModel TimeClockEntry { get; }

        public DateTime TimeIn
        {
            get => TimeClockEntry.TimeIn;
            set
            {
                TimeClockEntry.TimeIn = value;
                // DurationFormatted comes from the entry, so each time setter raises it to refresh
                // the shown duration.
                OnPropertyChanged("DurationFormatted");
            }
        }

        public DateTime? TimeOut
        {
            get => TimeClockEntry.TimeOut;
            set
            {
                TimeClockEntry.TimeOut = value;
                OnPropertyChanged("DurationFormatted");
            }
        }

        public string DurationFormatted => TimeClockEntry.DurationFormatted;

        /// <summary>
        /// A zero or negative TimeClockID marks an entry that has not been saved yet.
        /// </summary>
        private bool IsNew => TimeClockEntry.TimeClockID <= 0;

        public IResult<VolunteerTimeClockModel> Result { get; }

        #endregion Properties

        #region Construction

        public TimeClockEntryViewModel(Window theWindow, string theTitle, VolunteerModel theVolunteer, VolunteerTimeClockModel theTimeClockEntry)
            : base(theWindow, theTitle)
        {
            Volunteer = theVolunteer;
            myOriginalTimeClockEntry = theTimeClockEntry;
            TimeClockEntry = new VolunteerTimeClockModel(theTimeClockEntry);
            Result = CommonFactory.Instance.CreateResultObject<VolunteerTimeClockModel>();
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Saves the entry
        /// </summary>
        public async Task SaveAsync(Action theCallback)
        {
            // IsNew is read when the save runs, so the entry's ID chooses add or update. The save
            // counts as successful only when the returned entry has a TimeClockID above zero.
            await SaveResultAsync(Result, IsNew, () => IsNew ? VolunteerController.Instance.AddTimeClockEntryAsync(TimeClockEntry) : VolunteerController.Instance.UpdateTimeClockEntryAsync(TimeClockEntry),
                x => x?.TimeClockID > 0, "Time Clock Entry", myOriginalTimeClockEntry.ToString(), theCallback);
        }

        #endregion Methods
    }
}

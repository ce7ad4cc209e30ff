/*
 * One volunteer time-clock entry: IDs, names, a punch-in time and optional punch-out time with
 * notes for each, and a creation date. The get-only members, such as the full identifier,
 * formatted times, punched-in and punched-out flags and duration, are computed by the implementing
 * type and cannot be set.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface IVolunteerTimeClockModel
    {       
        #region Properties   

        #region TimeClockID

        int TimeClockID { get; set; }

        #endregion

        #region VolunteerID

        int VolunteerID { get; set; }

        #endregion

        #region FullVolunteerIdentifier

        /// <summary>
        /// Get-only, so the implementer builds it from its own fields.
        /// </summary>
        string FullVolunteerIdentifier { get; }

        #endregion

        #region FirstName

        string FirstName { get; set; }

        #endregion

        #region LastName

        string LastName { get; set; }

        #endregion

        #region TimeIn

        DateTime TimeIn { get; set; }

        #endregion

        #region TimeInFormatted

        string TimeInFormatted { get; }

        #endregion

        #region IsPunchedIn

        bool IsPunchedIn { get; }

        #endregion     

        #region TimeOut

        /// <summary>
        /// Nullable while TimeIn is not, so every entry has a start but may lack an end.
        /// </summary>
        DateTime? TimeOut { get; set; }

        #endregion

        #region TimeOutFormatted

        string TimeOutFormatted { get; }

        #endregion

        #region IsPunchedOut

        bool IsPunchedOut { get; }

        #endregion   

        #region Duration

        /// <summary>
        /// Nullable and get-only, so an entry can report no duration.
        /// </summary>
        TimeSpan? Duration { get; }

        #endregion

        #region DurationFormatted

        string DurationFormatted { get; }

        #endregion        

        #region TimeInNote

        string TimeInNote { get; set; }

        #endregion

        #region TimeOutNote

        string TimeOutNote { get; set; }

        #endregion

        #region CreateDate

        DateTime CreateDate { get; set; }

        #endregion      

         #region CreateDateFormatted

        /// <summary>
        /// Each DateTime here has a get-only formatted string partner for display.
        /// </summary>
        string CreateDateFormatted { get;}

        #endregion

        #endregion
    }

}

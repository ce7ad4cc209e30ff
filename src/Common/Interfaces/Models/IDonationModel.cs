/*
 * Donation record: its own ID, the donor and donation-type IDs it refers to, description and
 * sub-description text, an optional amount and a creation date.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface IDonationModel
    {       
        #region Properties        
        #region DonationID

        int DonationID { get; set; }

        #endregion

        #region DonorID

        int DonorID { get; set; }

        #endregion

        #region DonationTypeID

        int DonationTypeID { get; set; }

        #endregion    

        #region Description

        string Description { get; set; }

        #endregion

        #region SubDescription

        string SubDescription { get; set; }

        #endregion

        #region Value

        /// <summary>
        /// Nullable decimal, so a donation may carry no amount.
        /// </summary>
        Nullable<decimal> Value { get; set; }

        #endregion

        #region CreateDate

        DateTime CreateDate { get; set; }

        #endregion

        #endregion
    }

}

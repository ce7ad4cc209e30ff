/*
 * Donation type with an ID, description and sub-description text and creation date; it lives in
 * the ModelsModel namespace, not Models.
 */
using System;

namespace WelnoVo.Common.Interfaces.ModelsModel
{
    public interface IDonationTypeModel
    {       
        #region Properties        
        #region DonationTypeID

        int DonationTypeID { get; set; }

        #endregion   
       
        #region Description

        string Description { get; set; }

        #endregion

        #region SubDescription

        string SubDescription { get; set; }

        #endregion

        #region CreateDate

        DateTime CreateDate { get; set; }

        #endregion

        #endregion
    }

}

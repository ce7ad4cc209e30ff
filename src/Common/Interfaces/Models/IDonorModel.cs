/*
 * Donor record: an ID, a person's first and last name alongside an organization name, postal
 * address, two phone numbers, email, referral source and creation date. Unlike IClientModel it has
 * no display or sort attributes.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface IDonorModel
    {       
        #region Properties
        #region DonorID

        int DonorID { get; set; }

        #endregion

        #region NameFirst

        /// <summary>
        /// Named NameFirst and NameLast here, where IClientModel uses FirstName and LastName.
        /// </summary>
        string NameFirst { get; set; }

        #endregion

        #region NameLast

        string NameLast { get; set; }

        #endregion

        #region OrganizationName

        string OrganizationName { get; set; }

        #endregion

        #region AddressLine1

        string AddressLine1 { get; set; }

        #endregion

        #region AddressLine2

        string AddressLine2 { get; set; }

        #endregion

        #region City

        string City { get; set; }

        #endregion

        #region State

        string State { get; set; }

        #endregion

        #region Zip

        string Zip { get; set; }

        #endregion

        #region Phone1

        /// <summary>
        /// Phone1 and Phone2 here correspond in role to PhoneNumber1 and PhoneNumber2 in
        /// IClientModel.
        /// </summary>
        string Phone1 { get; set; }

        #endregion

        #region Phone2

        string Phone2 { get; set; }

        #endregion

        #region Email

        string Email { get; set; }

        #endregion

        #region ReferralSource

        string ReferralSource { get; set; }

        #endregion

        #region CreateDate

        DateTime CreateDate { get; set; }

        #endregion

        #endregion
    }

}

/*
 * Describes a donor on BaseModel<DonorModel>: stored identity, contact and address fields, plus
 * read-only properties that format them for display. Each displayed field has a display name and a
 * position in the donor layout. Fields that also appear in the donor-donation layout carry a
 * second position keyed to DonorDonationModel. Most computed properties are marked XmlIgnore,
 * which keeps them out of XML serialization.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    public class DonorModel : BaseModel<DonorModel>, IDonorModel
    {
        /// <summary>
        /// Donor-donation positions run 1 to 3, then 11 to 19 further down. Phone, email, image
        /// source and the raw CreateDate have no place in that layout.
        /// </summary>
        [PropertyDisplayName("Donor ID")]
        [SortOrderAdvanced(typeof(DonorModel), 1)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 1)]
        public int DonorID { get; set; }
        [PropertyDisplayName("First Name")]
        [SortOrderAdvanced(typeof(DonorModel), 2)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 2)]
        public string NameFirst { get; set; }
        [PropertyDisplayName("Last Name")]
        [SortOrderAdvanced(typeof(DonorModel), 3)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 3)]
        public string NameLast { get; set; }
        [PropertyDisplayName("Birthdate")]
        [SortOrderAdvanced(typeof(DonorModel), 5)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 11)]
        public DateTime? Birthdate { get; set; }
        /// <summary>
        /// SortOrderAdvanced puts Organization at 4, ahead of Birthdate at 5, even though it is
        /// declared after it.
        /// </summary>
        [PropertyDisplayName("Organization")]
        [SortOrderAdvanced(typeof(DonorModel), 4)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 12)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string OrganizationName { get; set; }
        /// <summary>
        /// Null parts become empty but the separators stay, so a donor with only City set still
        /// gets stray commas and spaces around it.
        /// </summary>
        [XmlIgnore]
        [PropInfoIgnore]
        public string FullAddress => this.AddressLine1 + " " + this.AddressLine2 + ", " + this.City + ", " + this.State + " " + this.Zip;
        [PropertyDisplayName("Address Line 1")]
        [SortOrderAdvanced(typeof(DonorModel), 6)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 13)]
        public string AddressLine1 { get; set; }
        [PropertyDisplayName("Address Line 2")]
        [SortOrderAdvanced(typeof(DonorModel), 7)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 14)]
        public string AddressLine2 { get; set; }
        [PropertyDisplayName("City")]
        [SortOrderAdvanced(typeof(DonorModel), 8)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 15)]
        public string City { get; set; }
        [PropertyDisplayName("State")]
        [SortOrderAdvanced(typeof(DonorModel), 9)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 16)]
        public string State { get; set; }
        [PropertyDisplayName("Zip")]
        [SortOrderAdvanced(typeof(DonorModel), 10)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 17)]
        public string Zip { get; set; }
        [PropertyDisplayName("Phone 1")]
        [SortOrderAdvanced(typeof(DonorModel), 11)]
        public string Phone1 { get; set; }
        [PropertyDisplayName("Phone 2")]
        [SortOrderAdvanced(typeof(DonorModel), 12)]
        public string Phone2 { get; set; }
        [PropertyDisplayName("Email")]
        [SortOrderAdvanced(typeof(DonorModel), 13)]
        public string Email { get; set; }
        [PropertyDisplayName("Referral Source")]
        [SortOrderAdvanced(typeof(DonorModel), 14)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 18)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string ReferralSource { get; set; }
        [PropertyDisplayName("Image Source")]
        [SortOrderAdvanced(typeof(DonorModel), 15)]
        public string ImageSource { get; set; }
        [PropertyDisplayName("Date Added")]
        [SortOrderAdvanced(typeof(DonorModel), 16)]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Takes position 19 in the donor-donation layout, while the raw CreateDate has only a
        /// donor-layout position.
        /// </summary>
        [PropertyDisplayName("Date Donor Added")]
        [SortOrderAdvanced(typeof(DonorModel), 17)]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 19)]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        /// <summary>
        /// A DonorID of zero or below drops the number but keeps the separator. ID 42 gives "42
        /// First Last"; ID 0 gives " First Last" with a leading space.
        /// </summary>
        [XmlIgnore]
        public string FullIdentifier => (DonorID <= 0 ? "" : $"{DonorID}") + " " + FullName;
        /// <summary>
        /// Same ID rule, inside parentheses: ID 42 gives "First Last (42)"; ID 0 gives "First Last
        /// ()".
        /// </summary>
        [XmlIgnore]
        public string FullIdentifierReverse => FullName + " (" + (DonorID <= 0 ? "" : $"{DonorID}") + ")";
        [XmlIgnore]
        public string FullName => this.NameFirst + " " + this.NameLast;
        [XmlIgnore]
        public string Phone1Formatted
        {
            get
            {
                // Only exactly ten characters get the (xxx) xxx-xxxx layout. Other lengths are
                // returned unchanged, and null or empty gives an empty string.
                if (string.IsNullOrEmpty(Phone1))
                {
                    return string.Empty;
                }
                else if (this.Phone1.Length == 10)
                {
                    // Substring(10) on a ten-character string is empty, so "1234567890" becomes
                    // "(123) 456-7890 " with a trailing space.
                    return "(" + this.Phone1.Substring(0, 3) + ") " + this.Phone1.Substring(3, 3) + "-" + this.Phone1.Substring(6, 4) + " " + this.Phone1.Substring(10);
                }
                else
                {
                    return this.Phone1 ?? "";
                }
            }
        }
        /// <summary>
        /// Applies the same length rules as Phone1Formatted, to Phone2.
        /// </summary>
        [XmlIgnore]
        public string Phone2Formatted
        {
            get
            {
                if (string.IsNullOrEmpty(Phone2))
                {
                    return string.Empty;
                }
                else if (this.Phone2.Length == 10)
                {
                    return "(" + this.Phone2.Substring(0, 3) + ") " + this.Phone2.Substring(3, 3) + "-" + this.Phone2.Substring(6, 4) + " " + this.Phone2.Substring(10);
                }
                else
                {
                    return this.Phone2 ?? "";
                }
            }
        }

        public DonorModel()
        {
        }
        /// <summary>
        /// Passes the source instance straight to the BaseModel&lt;DonorModel&gt; constructor.
        /// </summary>
        public DonorModel(DonorModel theDonorModel) : base(theDonorModel) { }


    }
}

/*
 * Defines the donation and donation-type models, both built on BaseModel<T>. Most stored
 * properties carry a display name and a sort position that is scoped to their own type.
 * Description strings go through an HTML-decoding JSON converter. Read-only properties derive
 * display text from the stored fields, so they need no update calls to stay current.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.ComponentModel;



namespace WelnoVo.Model
{
    // DONATION
    public class DonationModel : BaseModel<DonationModel>, IDonationModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Positions 1 to 9 are used. Value and DonationDate carry none themselves; their formatted
        /// forms take positions 6 and 8 instead.
        /// </summary>
        [PropertyDisplayName("Donation ID")]
        [SortOrderAdvanced(typeof(DonationModel), 1)]
        public int DonationID { get; set; }
        [PropertyDisplayName("Donor ID")]
        [SortOrderAdvanced(typeof(DonationModel), 2)]
        public int DonorID { get; set; }
        [PropertyDisplayName("Donation Type ID")]
        [SortOrderAdvanced(typeof(DonationModel), 3)]
        public int DonationTypeID { get; set; }
        [PropertyDisplayName("Description")]
        [SortOrderAdvanced(typeof(DonationModel), 4)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]        
        public string Description { get; set; }
        [PropertyDisplayName("Sub Description")]
        [SortOrderAdvanced(typeof(DonationModel), 5)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string SubDescription { get; set; }
        public decimal? Value { get; set; }
        [PropertyDisplayName("Note")]
        [SortOrderAdvanced(typeof(DonationModel), 7)]
        public string Note { get; set; }
        public DateTime DonationDate { get; set; }
        /// <summary>
        /// Gives the weekday name, full month name, two-digit day, four-digit year and a 12-hour
        /// time with an AM/PM designator, all in the current culture.
        /// </summary>
        [PropertyDisplayName("Actual Donation Date")]
        [SortOrderAdvanced(typeof(DonationModel), 8)]
        public string DonationDateFormatted => DonationDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        [PropertyDisplayName("Date Added")]
        [SortOrderAdvanced(typeof(DonationModel), 9)]
        public DateTime CreateDate { get; set; }
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        // PROP INFO IGNORE
        [PropInfoIgnore]
        public string FullDescription => Description + ": " + SubDescription;
        [PropInfoIgnore]
        public string FullDescriptionWithID => $"{DonationID} {Description}: {SubDescription}";
        [PropertyDisplayName("Value")]
        [SortOrderAdvanced(typeof(DonationModel), 6)]
        public string ValueFormatted
        {
            get
            {
                // With no Value, the integer 0 is formatted instead, so a zero currency amount
                // appears rather than blank text. Value 12.5 gives the current culture's currency
                // text, such as $12.50 under en-US.
                if (!this.Value.HasValue)
                {
                    return string.Format("{0:c}", 0);
                }
                return string.Format("{0:c}", this.Value);
            }
        }
        public DonationModel() { }
        /// <summary>
        /// Passes the source instance straight to the BaseModel&lt;DonationModel&gt; constructor.
        /// </summary>
        public DonationModel(DonationModel theDonationModel) : base(theDonationModel) { }



    }

    // DONATION TYPE
    public class DonationTypeModel : BaseModel<DonationTypeModel>, WelnoVo.Common.Interfaces.ModelsModel.IDonationTypeModel, INotifyPropertyChanged
    {
        [PropertyDisplayName("Donation Type ID")]
        [SortOrderAdvanced(typeof(DonationTypeModel), 1)]
        public int DonationTypeID { get; set; }
        [PropertyDisplayName("Description")]
        [SortOrderAdvanced(typeof(DonationTypeModel), 2)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Description { get; set; }
        [PropertyDisplayName("Sub Description")]
        [SortOrderAdvanced(typeof(DonationTypeModel), 3)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string SubDescription { get; set; }
        [PropertyDisplayName("Date Added")]
        [SortOrderAdvanced(typeof(DonationTypeModel), 4)]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Built on FullDescription: ID 4 with "Food" and "Canned" gives "4 Food: Canned".
        /// </summary>
        public string FullDescriptionWithID => $"{DonationTypeID} {FullDescription}";
        public string FullDescription => Description + ": " + SubDescription;
        public DonationTypeModel() { }
        public DonationTypeModel(DonationTypeModel theDonationType) : base(theDonationType) { }
    }
}

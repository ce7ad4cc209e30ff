/*
 * Builds a single flat donor-and-donation record with display-ready text for dates, value and
 * descriptions, and copies values into it by reflection. Both copying constructors walk the source
 * type's public properties, skip any marked with the ignore attribute and any without a setter,
 * and assign each value onto this instance. When a direct assignment throws, the property is
 * looked up by name on this type and set through that match instead.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.Linq;


namespace WelnoVo.Model
{
    public class DonorDonationModel : DonorModel, IDonorDonationModel
    {

        [PropertyDisplayName("Donation ID")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 4)] public int DonationID { get; set; }
        [PropertyDisplayName("Donation Type ID")]
        public int DonationTypeID { get; set; }
        [PropertyDisplayName("Description")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 5)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Description { get; set; }
        [PropertyDisplayName("Sub Description")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 6)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string SubDescription { get; set; }
        public decimal? Value { get; set; }
        [PropertyDisplayName("Note")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 9)]
        public string Note { get; set; }
        public DateTime DonationDate { get; set; }

        [PropertyDisplayName("Actual Donation Date")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 8)]
        public string DonationDateFormatted => DonationDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        [PropertyDisplayName("Date Added")]
        public DateTime CreateDate { get; set; }
        [PropertyDisplayName("Date Dononation Added")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 10)]
        public string DonationCreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");
        // PROP INFO IGNORE
        [PropInfoIgnore]
        public string FullDescription => Description + ": " + SubDescription;
        [PropInfoIgnore]
        public string FullDescriptionWithID => $"{DonationID} {Description}: {SubDescription}";
        [PropertyDisplayName("Value")]
        [DonorDonationSortOrder(typeof(DonorDonationModel), 7)]
        public string ValueFormatted
        {
            get
            {
                // A missing value shows as zero currency rather than blank: under an en-US culture
                // null gives "$0.00", and 12.5 gives "$12.50".
                if (!this.Value.HasValue)
                {
                    return string.Format("{0:c}", 0);
                }
                return string.Format("{0:c}", this.Value);
            }
        }
        public DonorDonationModel()
        {
        }
        public DonorDonationModel(DonorDonationModel theDonorDonationModel)
        {
            // A null source becomes a fresh instance, so the copy leaves this object at its
            // default values.
            theDonorDonationModel = theDonorDonationModel ?? new DonorDonationModel();
            // Collects readable public properties, inherited donor ones included, except those
            // carrying the ignore attribute; computed read-only properties are dropped later by
            // the CanWrite check.
            var properties = typeof(DonorDonationModel).GetProperties()
    .Where(x => x.CanRead && x.CustomAttributes.All(y => !Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString())))
    .ToList();

            foreach (var theProperty in properties)
            {
                if (theProperty.CanRead && theProperty.CanWrite)
                {
                    object dProposed = theProperty.GetValue(theDonorDonationModel, null);
                    object dCurrent = theProperty.GetValue(this, null);

                    // Values that compare equal are skipped, so only differing values go through
                    // the setter.
                    if (!Equals(dProposed, dCurrent))
                    {
                        theProperty.SetValue(this, dProposed);
                    }
                }
            }
        }


        public DonorDonationModel(DonorModel theDonor, DonationModel theDonation)
        {
            theDonor = theDonor ?? new DonorModel();
            theDonation = theDonation ?? new DonationModel();

            this.SetDonorPropInfo(theDonor);
            // Donation values are applied second, so where both models share a property name, the
            // donation's value overwrites the donor's.
            this.SetDonorPropInfo(theDonation);
        }

        private void SetDonorPropInfo<T>(T theModel)
        {
            // Properties come from T rather than from this class, so they can be used on this
            // instance directly only when this class is, or derives from, T's declaring type.
            var properties = typeof(T).GetProperties()
    .Where(x => x.CanRead && x.CustomAttributes.All(y => !Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString())))
    .ToList();
            foreach (var theProperty in properties)
            {
                if (theProperty.CanRead && theProperty.CanWrite)
                {
                    try
                    {
                        object dCurrent = theProperty.GetValue(theModel, null);

                        // A property info that this instance does not declare or inherit makes
                        // SetValue throw; the catch then falls back to a by-name match, and any
                        // other setter exception lands there too.
                        theProperty.SetValue(this, dCurrent);
                    }
                    catch
                    {
                        SetPropInfo<T>(theModel, theProperty);
                    }
                }
            }

        }

        private void SetPropInfo<T>(T theModel, System.Reflection.PropertyInfo thePropInfo)
        {
            // Matching is by exact, case-sensitive name; a source property with no same-named
            // counterpart here is silently skipped.
            var theProperty = typeof(DonorDonationModel).GetProperties()
                                                    .FirstOrDefault(x => x.Name.Equals(thePropInfo.Name));


            if (theProperty == null)
            {
                return;
            }

            theProperty.SetValue(this, thePropInfo.GetValue(theModel, null));
        }
    }
}

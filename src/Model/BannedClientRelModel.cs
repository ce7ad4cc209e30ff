/*
 * Holds one client's ban record (ban and re-orientation dates, reason, issuer and the client's
 * names) and exposes formatted read-only views of it for display. Setters on the name fields raise
 * PropertyChanged through the base class so bound views refresh. The copy constructor and the base
 * class both copy properties by reflection, skipping any property marked PropInfoIgnore and any
 * without a setter. IsBanned and ToString share one rule: a missing re-orientation date, or one
 * equal to DateTime.MinValue, means the ban still stands.
 */
namespace WelnoVo.Model {

    using System.ComponentModel;
    using Common.CustomAttributes;
    using Common.Converters;
    using Common.Interfaces.Models;
    using System.Linq;
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;
    using System.Windows;

    public class BannedClientRelModel : BaseModel<BannedClientRelModel>, IBannedClientRelModel, INotifyPropertyChanged {

        /// <summary>
        /// Backing fields for the four properties whose setters raise change notifications; the
        /// other stored properties are auto-properties that notify nothing.
        /// </summary>
        private string myClientFirstName;
        private string myClientMiddleName;
        private string myClientLastName;
        private string myFullClientIdentifier;

        public BannedClientRelModel() { }

        /// <summary>
        /// Copies every readable, writable property not marked PropInfoIgnore from the source, and
        /// a null source is replaced by a fresh instance, so the copy gets default values. Computed
        /// properties such as ReasonTruncated are skipped because they have no setter, and
        /// ImagePath is skipped by its attribute.
        /// </summary>
        public BannedClientRelModel(BannedClientRelModel theBannedClientRel) {

            theBannedClientRel ??= new BannedClientRelModel();

            foreach (var prop in typeof(BannedClientRelModel)
                .GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList()) {

                if (prop.CanRead && prop.CanWrite) {

                    var o = prop.GetValue(theBannedClientRel);
                    var n = prop.GetValue(this);

                    // Writing only values that differ keeps the notifying setters from raising
                    // PropertyChanged for values that are already equal.
                    if (!object.Equals(o, n)) {
                        prop.SetValue(this, o);
                    }
                }
            }
        }


        [PropertyDisplayName("Banned ID")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 10)]
        public int BannedClientRelID { get; set; }

        [PropertyDisplayName("Client ID")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 1)]
        public int ClientID { get; set; }

        /// <summary>
        /// The name properties carry XmlIgnore, so XML serialization leaves them out while JSON
        /// keeps them.
        /// </summary>
        [XmlIgnore]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 3)]
        [PropertyDisplayName("First Name")]
        public string ClientFirstName {
            get => myClientFirstName;
            set {
                myClientFirstName = value;
                OnPropertyChanged(nameof(ClientFirstName));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 4)]
        [PropertyDisplayName("Middle Name")]
        public string ClientMiddleName {
            get => myClientMiddleName;
            set {
                myClientMiddleName = value;
                OnPropertyChanged(nameof(ClientMiddleName));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 5)]
        [PropertyDisplayName("Last Name")]
        public string ClientLastName {
            get => myClientLastName;
            set {
                myClientLastName = value;
                OnPropertyChanged(nameof(ClientLastName));
            }
        }

        [XmlIgnore]
        [PropertyDisplayName("Full Client Identifier")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string FullClientIdentifier {
            get => myFullClientIdentifier;
            set {
                myFullClientIdentifier = value;
                OnPropertyChanged(nameof(FullClientIdentifier));
            }
        }

        [PropertyDisplayName("Issued By")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 6)]
        public string User { get; set; }

        [PropertyDisplayName("Banned Date")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 7)]
        public DateTime BannedDate { get; set; }

        [PropertyDisplayName("Banned Date Formatted")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 8)]
        [JsonIgnore]
        [XmlIgnore]
        public string BannedDateFormatted => BannedDate.ToString("dddd, MMMM dd, yyyy");

        [PropertyDisplayName("Banned Reason")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 9)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Reason { get; set; }

        /// <summary>
        /// Cuts Reason to its first 15 characters plus "..." once it has 15 or more characters. A
        /// 20-character reason yields 15 characters and "...", and a 15-character one still gets
        /// "..." appended. A null Reason gives an empty string, because null concatenates as empty.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [ColumnHeaderIgnore]
        public string ReasonTruncated => ((Reason?.Length ?? 0) < 15 ? Reason : Reason.Substring(0, 15)) + ((Reason?.Length ?? 0) < 15 ? string.Empty : "...");

        [PropertyDisplayName("Re-Orientation Date")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 11)]
        public DateTime? ReOrientationDate { get; set; }

        [PropertyDisplayName("Re-Orientation Date Formatted")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 12)]
        [JsonIgnore]
        [XmlIgnore]
        public string ReOrientationDateFormatted => ReOrientationDate?.ToString("dddd, MMMM dd, yyyy");

        /// <summary>
        /// A null re-orientation date, or one equal to DateTime.MinValue, counts as still banned;
        /// any other date means the ban has ended.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [ColumnHeaderIgnore]
        public bool IsBanned {
            get {
                return ReOrientationDate.HasValue ? ReOrientationDate.Equals(DateTime.MinValue) : true;
            }
        }

        [PropertyDisplayName("Is Currently Banned")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 5)]
        [JsonIgnore]
        [XmlIgnore]
        public string IsBannedFormatted => IsBanned ? "Yes" : "No";

        [PropInfoIgnore]
        [XmlIgnore]
        public string ImagePath { get; set; }

        [PropertyDisplayName("Create Date")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 13)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// The hh and tt specifiers give a 12-hour clock followed by the AM/PM designator.
        /// </summary>
        [PropertyDisplayName("Create Date Formatted")]
        [SortOrderAdvanced(typeof(BannedClientRelModel), 14)]
        [JsonIgnore]
        [XmlIgnore]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm:tt");


        /// <summary>
        /// Replaces the base class's reflection-based text, so NonHashEquals in the base compares
        /// these records by this string. The re-orientation date prints as "Not Entered" under the
        /// same rule that makes IsBanned true.
        /// </summary>
        public override string ToString() {

            return string.Format("ID [{0}], ClientID [{1}], Banned Date [{2}], Reason [{3}], Re-Orientation Date [{4}], Date Created [{5}]",
                    BannedClientRelID, ClientID, BannedDate.ToString("dddd, MMMM dd, yyyy"), Reason, (ReOrientationDate.HasValue && !ReOrientationDate.Equals(DateTime.MinValue)) ? ReOrientationDate.Value.ToString("dddd, MMMM dd, yyyy") : "Not Entered", CreateDate.ToString("dddd, MMMM dd, yyyy"));
        }
    }
}

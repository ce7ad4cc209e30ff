/*
 * Holds one check-in row: an activity-log entry joined with a client's name, identifiers, gender,
 * ethnicity, household counts in four age bands, a check-in count and a row brush. It is built the
 * same two ways as ClientActivityModel: either as a reflective shallow copy of another instance,
 * or from client fields taken from a ClientModelExtended. In the second case a reflective copy of
 * the writable ActivityLogModel properties from a log entry follows. Family size, gender text and
 * ethnicity text are computed on each read rather than stored.
 */
namespace WelnoVo.Model {

    using Common.CustomAttributes;
    using System;
    using System.Xml.Serialization;
    using System.Linq;
    using System.Windows.Media;

    public class ClientCheckedInModel : ActivityLogModel {

        /// <summary>
        /// Backing fields for the notifying properties; the age bands use auto-properties instead
        /// and raise no change notification.
        /// </summary>
        private string myFullClientIdentifier;
        private string myClientFirstName;
        private string myClientMiddleName;
        private string myClientLastName;
        private int myClientGenderID;
        private int myClientEthnicityID;
        private string myClientIdentifier;
        private int myCheckInCount;
        private Brush myBgColor;

        public ClientCheckedInModel() {
        }

        /// <summary>
        /// A null source leaves all defaults. Every public read-write property of this type is
        /// copied, inherited ones included and PropInfoIgnore-marked ones excluded. The age bands
        /// and CheckInCount come along, while FamilyCount and the formatted texts are skipped, and
        /// the brush object is shared with the source.
        /// </summary>
        public ClientCheckedInModel(ClientCheckedInModel theClientCheckedInmodel) {

            if (theClientCheckedInmodel is null) return;

            foreach (var prop in typeof(ClientCheckedInModel)
                .GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList()) {

                if (prop.CanRead && prop.CanWrite) {

                    var o = prop.GetValue(theClientCheckedInmodel);
                    var n = prop.GetValue(this);

                    if (!object.Equals(o, n)) {
                        prop.SetValue(this, o);
                    }
                }
            }
        }

        /// <summary>
        /// With a null client nothing is set, not even the log fields or CheckInCount, which then
        /// stays 0.
        /// </summary>
        public ClientCheckedInModel(ActivityLogModel theActivityLogModelToCopy, ClientModelExtended theClientModel, Brush theBgColor = null) {

            if (theClientModel is null) return;

            FullClientIdentifier = theClientModel.FullClientIdentifier;
            ClientFirstName = theClientModel.FirstName;
            ClientMiddleName = theClientModel.MiddleName;
            ClientLastName = theClientModel.LastName;
            ClientGenderID = theClientModel.GenderID;
            // The four age-band counts come from the client, so FamilyCount reflects this client's
            // household once they are set.
            AgeRange1 = theClientModel.AgeRange1;
            AgeRange2 = theClientModel.AgeRange2;
            AgeRange3 = theClientModel.AgeRange3;
            AgeRange4 = theClientModel.AgeRange4;
            ClientEthnicityID = theClientModel.EthnicityID;
            // The ID and full name are joined by one space, e.g. ClientID 7 and FullName "A B"
            // give "7 A B".
            ClientIdentifier = string.Format("{0} {1}", theClientModel.ClientID, theClientModel.FullName);
            // A row built from a client starts at one check-in, whereas the copy constructor
            // carries over the source's count.
            CheckInCount = 1;

            if (theBgColor is not null)
                BgColor = theBgColor;

            //Parent Class
            theActivityLogModelToCopy ??= new ActivityLogModel();

            // Walking only ActivityLogModel's properties leaves the client values and CheckInCount
            // set above intact; a null log entry has become a fresh ActivityLogModel whose values
            // are copied.
            foreach (var prop in typeof(ActivityLogModel)
               .GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList()) {

                if (prop.CanRead && prop.CanWrite) {

                    var o = prop.GetValue(theActivityLogModelToCopy);
                    var n = prop.GetValue(this);

                    if (!object.Equals(o, n)) {
                        prop.SetValue(this, o);
                    }
                }
            }
        }

        [XmlIgnore]
        [SortOrder(1)]
        [PropertyDisplayName("Client ID & Name")]
        public string FullClientIdentifier {
            get => myFullClientIdentifier;
            set {
                myFullClientIdentifier = value;
                OnPropertyChanged(nameof(FullClientIdentifier));
            }
        }

        [XmlIgnore]
        [CheckInSortOrder(2)]
        [CheckInColumnHeader("First Name")]
        [PropertyDisplayName("First Name")]
        public string ClientFirstName {
            get => myClientFirstName;
            set {
                myClientFirstName = value;
                OnPropertyChanged(nameof(ClientFirstName));
            }
        }

        [XmlIgnore]
        [CheckInSortOrder(3)]
        [CheckInColumnHeader("Middle Name")]
        [PropertyDisplayName("Middle Name")]
        public string ClientMiddleName {
            get => myClientMiddleName;
            set {
                myClientMiddleName = value;
                OnPropertyChanged(nameof(ClientMiddleName));
            }
        }

        [XmlIgnore]
        [CheckInSortOrder(4)]
        [CheckInColumnHeader("Last Name")]
        [PropertyDisplayName("Last Name")]
        public string ClientLastName {
            get => myClientLastName;
            set {
                myClientLastName = value;
                OnPropertyChanged(nameof(ClientLastName));
            }
        }

        [ColumnHeaderIgnore]
        [XmlIgnore]
        [PropertyDisplayName("Gender ID")]
        public int ClientGenderID {
            get => myClientGenderID;
            set {
                myClientGenderID = value;
                OnPropertyChanged(nameof(ClientGenderID));
            }
        }

        /// <summary>
        /// Gender ID 1 gives "Male" and 2 gives "Female"; anything else, including 0, gives an
        /// empty string.
        /// </summary>
        [XmlIgnore]
        [CheckInSortOrder(5)]
        [CheckInColumnHeader("Gender")]
        [PropertyDisplayName("Gender")]
        public string ClientGenderFormatted => ClientGenderID switch {
            1 => "Male",
            2 => "Female",
            _ => string.Empty,
        };

        [XmlIgnore]
        public int ClientEthnicityID {
            get => myClientEthnicityID;
            set {
                myClientEthnicityID = value;
                OnPropertyChanged(nameof(ClientEthnicityID));
            }
        }

        /// <summary>
        /// Zero or negative IDs give an empty string. A positive ID is looked up in App.Ethnicities
        /// with First, which throws InvalidOperationException when no entry matches.
        /// </summary>
        [CheckInSortOrder(6)]
        [CheckInColumnHeader("Race")]
        [PropertyDisplayName("Race")]
        public string ClientEthnicityFormatted => ClientEthnicityID > 0 ? App.Ethnicities.First(x => x.EthnicityID == ClientEthnicityID).Name : string.Empty;

        /// <summary>
        /// This is the sum of the four age bands, e.g. 2 + 1 + 0 + 1 gives 4. It has no setter, so
        /// it is recomputed on each read and skipped by the reflective copy.
        /// </summary>
        [CheckInSortOrder(7)]
        [CheckInColumnHeader("Family Count")]
        public int FamilyCount => AgeRange1 + AgeRange2 + AgeRange3 + AgeRange4;

        /// <summary>
        /// Unlike the client fields, the age bands carry no XmlIgnore, so XML serialization
        /// includes them.
        /// </summary>
        [CheckInSortOrder(8)]
        [CheckInColumnHeader("Ages 0-17")]
        public int AgeRange1 { get; set; }

        [CheckInSortOrder(9)]
        [CheckInColumnHeader("Ages 18-49")]
        public int AgeRange2 { get; set; }

        [CheckInSortOrder(10)]
        [CheckInColumnHeader("Ages 50-59")]
        public int AgeRange3 { get; set; }

        [CheckInSortOrder(11)]
        [CheckInColumnHeader("Ages 60+")]
        public int AgeRange4 { get; set; }

        [XmlIgnore]
        [PropertyDisplayName("Client ID")]
        public string ClientIdentifier {
            get => myClientIdentifier;
            set {
                myClientIdentifier = value;
                OnPropertyChanged(nameof(ClientIdentifier));
            }
        }

        [XmlIgnore]
        [PropertyDisplayName("Check-In Count")]
        public int CheckInCount {
            get => myCheckInCount;
            set {
                myCheckInCount = value;
                OnPropertyChanged(nameof(CheckInCount));
            }
        }

        [XmlIgnore]
        public Brush BgColor {
            get => myBgColor;
            set {
                myBgColor = value;
                OnPropertyChanged(nameof(BgColor));
            }
        }

    }
}

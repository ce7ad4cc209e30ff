/*
 * Holds one activity-log entry joined with a client's name, identifiers, gender, ethnicity and a
 * row background brush, raising a change notification from each settable client property.
 * Instances come either from a reflective copy of another instance, or from a log entry plus a
 * ClientModelExtended. In that second case the client fields are set first and the log's writable
 * properties are then copied by reflection. Gender and ethnicity are kept as numeric IDs and
 * turned into display text on every read.
 */
namespace WelnoVo.Model {
    using Common.CustomAttributes;
    using System;
    using System.Xml.Serialization;
    using System.Linq;
    using System.Windows.Media;
    using System.Reflection;

    [Serializable]
    public class ClientActivityModel : ActivityLogModel {

        /// <summary>
        /// Backing fields; each setter below stores its value here and then raises a change
        /// notification under its property's name.
        /// </summary>
        private string myClientIdentifier;
        private string myFullClientIdentifier;
        private string myClientFirstName;
        private string myClientMiddleName;
        private string myClientLastName;
        private int myClientGenderID;
        private int myClientEthnicityID;
        private Brush myBgColor;

        public ClientActivityModel() {
        }

        /// <summary>
        /// Shallow copy, where a null source leaves all defaults. Reflection walks this type's
        /// public properties, inherited ActivityLogModel ones included, and drops those carrying
        /// PropInfoIgnore, matched by comparing full type names as strings. Only read-write
        /// properties are copied, so computed text like ClientGenderFormatted is skipped and
        /// BgColor ends up holding the same brush object as the source.
        /// </summary>
        public ClientActivityModel(ClientActivityModel theClientActivityModel) {

            if (theClientActivityModel is null) return;

            foreach (var prop in typeof(ClientActivityModel)
                .GetProperties().Where(x => x.CanRead && x.CustomAttributes.All(y => !object.Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()))).ToList()) {

                if (prop.CanRead && prop.CanWrite) {

                    var o = prop.GetValue(theClientActivityModel);
                    var n = prop.GetValue(this);

                    // Setting only on inequality means equal values cause no setter call, and so
                    // no change notification from the properties shown here.
                    if (!object.Equals(o, n)) {
                        prop.SetValue(this, o);
                    }
                }
            }
        }

        /// <summary>
        /// A null client returns at once, so neither client nor log values are copied and every
        /// property keeps its default.
        /// </summary>
        public ClientActivityModel(ActivityLogModel theActivityLogModelToCopy, ClientModelExtended theClientModel, Brush theBgColor = null) {

            if (theClientModel is null) return;

            FullClientIdentifier = theClientModel.FullClientIdentifier;
            ClientFirstName = theClientModel.FirstName;
            ClientMiddleName = theClientModel.MiddleName;
            ClientLastName = theClientModel.LastName;
            ClientGenderID = theClientModel.GenderID;
            ClientEthnicityID = theClientModel.EthnicityID;
            // The ID and full name are joined by one space, e.g. ClientID 42 and FullName "A B"
            // give "42 A B".
            ClientIdentifier = string.Format("{0} {1}", theClientModel.ClientID, theClientModel.FullName);

            if (theBgColor is not null)
                BgColor = theBgColor;

            //Parent Class
            theActivityLogModelToCopy ??= new ActivityLogModel();

            // Only ActivityLogModel's properties are walked, so the client values set above
            // survive; a null log entry was replaced by a new ActivityLogModel, whose values are
            // copied instead.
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
        [PropertyDisplayName("Client ID")]
        public string ClientIdentifier {
            get => myClientIdentifier;
            set {
                myClientIdentifier = value;
                OnPropertyChanged(nameof(ClientIdentifier));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(ClientActivityModel), 1)]
        [PropertyDisplayName("Client ID & Name")]
        public string FullClientIdentifier {
            get => myFullClientIdentifier;
            set {
                myFullClientIdentifier = value;
                OnPropertyChanged(nameof(FullClientIdentifier));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(ClientActivityModel), 2)]
        [ClientNoteSortOrder(2)]
        [PropertyDisplayName("First Name")]
        [ClientNoteColumnHeader("First Name")]
        public string ClientFirstName {
            get => myClientFirstName;
            set {
                myClientFirstName = value;
                OnPropertyChanged(nameof(ClientFirstName));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(ClientActivityModel), 3)]
        [ClientNoteSortOrder(3)]
        [PropertyDisplayName("Middle Name")]
        [ClientNoteColumnHeader("Middle Name")]
        public string ClientMiddleName {
            get => myClientMiddleName;
            set {
                myClientMiddleName = value;
                OnPropertyChanged(nameof(ClientMiddleName));
            }
        }

        [XmlIgnore]
        [SortOrderAdvanced(typeof(ClientActivityModel), 4)]
        [ClientNoteSortOrder(4)]
        [PropertyDisplayName("Last Name")]
        [ClientNoteColumnHeader("Last Name")]
        public string ClientLastName {
            get => myClientLastName;
            set {
                myClientLastName = value;
                OnPropertyChanged(nameof(ClientLastName));
            }
        }

        [XmlIgnore]
        public int ClientGenderID {
            get => myClientGenderID;
            set {
                myClientGenderID = value;
                OnPropertyChanged(nameof(ClientGenderID));
            }
        }

        /// <summary>
        /// Gender ID 1 gives "Male" and 2 gives "Female"; any other value, including the default 0,
        /// gives an empty string.
        /// </summary>
        [XmlIgnore]
        [SortOrderAdvanced(typeof(ClientActivityModel), 5)]
        [ClientNoteSortOrder(6)]
        [PropertyDisplayName("Gender")]
        [ClientNoteColumnHeader("Gender")]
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
        [SortOrderAdvanced(typeof(ClientActivityModel), 6)]
        [ClientNoteSortOrder(7)]
        [CheckInColumnHeader("Race")]
        [PropertyDisplayName("Race")]
        [ClientNoteColumnHeader("Race")]
        public string ClientEthnicityFormatted => ClientEthnicityID > 0 ? App.Ethnicities.First(x => x.EthnicityID == ClientEthnicityID).Name : string.Empty;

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

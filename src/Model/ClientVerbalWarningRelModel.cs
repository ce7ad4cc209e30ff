/*
 * Records a verbal warning issued to a client: client identity and names, the issuing user, issue,
 * close and creation dates, and the reason. Each is kept in a backing field whose setter raises
 * OnPropertyChanged. Get-only properties derive display text and an active flag from those fields,
 * with a null or DateTime.MinValue close date counting as still open. The copy constructor
 * duplicates another instance by reflection over every public property that has both a getter and
 * a setter and lacks PropInfoIgnore, so a new settable property is copied unless it carries that
 * attribute.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Interfaces.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    public class ClientVerbalWarningRelModel : BaseModel<ClientVerbalWarningRelModel>, IClientVerbalWarningRel, INotifyPropertyChanged
    {
        #region Properties
        #region Private Properties
        private int myClientVerbalWarningRelID;
        private int myClientID;
        private string myClientFirstName;
        private string myClientMiddleName;
        private string myClientLastName;
        private string myFullClientIdentifier;
        private string myUser;
        private DateTime myVerbalWarningDate;
        private string myReason;
        private DateTime? myCloseDate;
        private DateTime myCreateDate;
        private bool myIsSelected = false;
        private string myImagePath;
        #endregion

        #region Defined in Interface/Mongo
        [PropertyDisplayName("Verbal Warning ID"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 8)]
        public int ClientVerbalWarningRelID { get => myClientVerbalWarningRelID; set { myClientVerbalWarningRelID = value; OnPropertyChanged("ClientVerbalWarningRelID"); } }

        [PropertyDisplayName("Client ID"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 1)]
        public int ClientID { get => myClientID; set { myClientID = value; OnPropertyChanged("ClientID"); } }

        [XmlIgnore, PropertyDisplayName("First Name"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 2)]
        public string ClientFirstName { get => myClientFirstName; set { myClientFirstName = value; OnPropertyChanged("ClientFirstName"); } }

        [XmlIgnore, PropertyDisplayName("Middle Name"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 3)]
        public string ClientMiddleName { get => myClientMiddleName; set { myClientMiddleName = value; OnPropertyChanged("ClientMiddleName"); } }

        [XmlIgnore, PropertyDisplayName("Last Name"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 4)]
        public string ClientLastName { get => myClientLastName; set { myClientLastName = value; OnPropertyChanged("ClientLastName"); } }

        [XmlIgnore, PropertyDisplayName("Full Client Identifier")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string FullClientIdentifier { get => myFullClientIdentifier; set { myFullClientIdentifier = value; OnPropertyChanged("FullClientIdentifier"); } }

        [PropertyDisplayName("Issued By"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 5)]
        public string User { get => myUser; set { myUser = value; OnPropertyChanged("User"); } }

        /// <summary>
        /// Also raises VerbalWarningDateFormatted, the long-date text computed from this value.
        /// </summary>
        [PropertyDisplayName("Issued Date"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 6)]
        public DateTime VerbalWarningDate { get => myVerbalWarningDate; set { myVerbalWarningDate = value; OnPropertyChanged("VerbalWarningDate"); OnPropertyChanged("VerbalWarningDateFormatted"); } }

        [XmlIgnore, JsonIgnore, PropertyDisplayName("Issued Date Formatted"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 7), PropInfoIgnore]
        public string VerbalWarningDateFormatted { get => VerbalWarningDate.ToString("dddd, MMMM dd, yyyy"); }

        [PropertyDisplayName("Reason"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 9)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Reason { get => myReason; set { myReason = value; OnPropertyChanged("Reason"); } }

        /// <summary>
        /// Reasons shorter than 15 characters are kept whole; anything of 15 or more becomes its
        /// first 15 characters plus "...", so both a 15-character and a 40-character reason show as
        /// 18 characters. A null reason counts as length 0 through ?? and yields an empty string.
        /// </summary>
        [XmlIgnore, JsonIgnore, PropInfoIgnore, ColumnHeaderIgnore]
        public string ReasonTruncated { get { return $"{((Reason?.Length ?? 0) < 15 ? Reason : Reason.Substring(0, 15))}{((Reason?.Length ?? 0) < 15 ? string.Empty : "...")}"; } }

        /// <summary>
        /// A warning stays active until CloseDate holds a real date; null and MinValue both count
        /// as not closed, and WarningActiveFormatted applies the same test to give "Yes" or "No".
        /// </summary>
        [XmlIgnore, JsonIgnore, PropInfoIgnore, ColumnHeaderIgnore]
        public bool WarningActive { get => CloseDate.HasValue == false || CloseDate.Equals(DateTime.MinValue); }

        [XmlIgnore, JsonIgnore, PropInfoIgnore, ColumnHeaderIgnore]
        public string WarningActiveFormatted { get => (CloseDate.HasValue == false ? "Yes" : (CloseDate.Equals(DateTime.MinValue) ? "Yes" : "No")); }

        [PropertyDisplayName("Closed Date"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 10)]
        public DateTime? CloseDate { get => myCloseDate; set { myCloseDate = value; OnPropertyChanged("CloseDate"); } }

        /// <summary>
        /// Returns "No Close Date" under the same not-closed test as WarningActive, otherwise the
        /// close date with weekday, month name and 12-hour time.
        /// </summary>
        [PropertyDisplayName("Cllose Date Formatted"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 11)]
        public string CloseDateFormatted { get { return (CloseDate.HasValue == false ? "No Close Date" : (CloseDate.Equals(DateTime.MinValue) ? "No Close Date" : CloseDate.GetValueOrDefault().ToString("dddd, MMMM dd, yyyy hh:mm:tt") ?? "No Date SEt")); } }

        [PropertyDisplayName("System Create Date"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 10)]
        public DateTime CreateDate { get => myCreateDate; set { myCreateDate = value; OnPropertyChanged("CreateDate"); } }

        [PropertyDisplayName("System Create Date Formatted"), SortOrderAdvanced(typeof(ClientVerbalWarningRelModel), 11)]
        public string CreateDateFormatted { get { return CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm:tt"); } }
        #endregion

        #region Local Use Only
        [XmlIgnore, PropInfoIgnore, ColumnHeaderIgnore, JsonIgnore]
        public bool IsSelected { get => myIsSelected; set { myIsSelected = value; OnPropertyChanged("IsSelected"); } }

        /// <summary>
        /// Here ImagePath is stored and set by callers rather than derived from the dates.
        /// </summary>
        [XmlIgnore, PropInfoIgnore]
        public string ImagePath { get => myImagePath; set { myImagePath = value; OnPropertyChanged("ImagePath"); } }
        #endregion
        #endregion

        #region Constructors
        public ClientVerbalWarningRelModel() : base() { }

        /// <summary>
        /// Calls the parameterless base constructor and copies the values itself instead of passing
        /// the source to BaseModel.
        /// </summary>
        public ClientVerbalWarningRelModel(ClientVerbalWarningRelModel theClientVerbalWarningRel) : base()
        {
            // A null source is swapped for a fresh default instance, so the copy keeps default
            // values and no exception is thrown.
            if (theClientVerbalWarningRel == null)
            {
                theClientVerbalWarningRel = new ClientVerbalWarningRelModel();
            }
            // Matches PropInfoIgnore by comparing each attribute's full type name with
            // Type.ToString, which returns that same name. GetProperties also returns inherited
            // public properties. IsSelected and ImagePath carry PropInfoIgnore and are not copied,
            // while properties marked only XmlIgnore, such as the client names, are.
            List<PropertyInfo> Properties = typeof(ClientVerbalWarningRelModel).GetProperties().Where(x => x.CanRead && (x.CustomAttributes.All(y => (Equals(y.AttributeType.FullName, typeof(PropInfoIgnore).ToString()) == false)))).ToList();
            foreach (PropertyInfo mypropertyInfo in Properties)
            {
                // Get-only derived properties, such as the formatted dates, fail CanWrite and are
                // skipped; their text follows from the copied fields.
                if (mypropertyInfo.CanRead == true && mypropertyInfo.CanWrite == true)
                {
                    var theCopyProperty = mypropertyInfo.GetValue(theClientVerbalWarningRel, null);
                    var theValue = mypropertyInfo.GetValue(this, null);
                    // object.Equals handles nulls and boxed values. Setting only on a difference
                    // avoids calling setters, and so raising PropertyChanged, for values that
                    // already match. Reference-type values are assigned as the same references.
                    if (Equals(theCopyProperty, theValue) == false)
                    {
                        mypropertyInfo.SetValue(this, theCopyProperty);
                    }
                }
            }
        }
        #endregion
    }
}

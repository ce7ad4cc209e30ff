/*
 * Holds one message sent to a client: stored fields for subject, body, priority, sender and
 * sent/read dates, plus get-only properties that turn those values into display text. Properties
 * with a backing field store the value and then raise OnPropertyChanged for themselves and for
 * derived properties listed with them, so bound views refresh formatted text as well. Every
 * derived property carries XmlIgnore and JsonIgnore, so it stays out of XML and Newtonsoft JSON
 * output and is recomputed from the stored fields on each read. A null or DateTime.MinValue read
 * date counts as unread in every read-state property.
 */
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Converters;
using WelnoVo.Common.Enums;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Web;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    [Serializable]
    public class ClientMessageModel : BaseModel<ClientMessageModel>, INotifyPropertyChanged
    {
        #region Properties

        #region Private Properties
        private string mySubject;
        private string myBody;
        private int myPriority;
        [SortOrder(4)]
        private int mySenderID;
        private string mySenderName;
        private DateTime mySentDate;
        private DateTime? myReadDate;
        private bool myIsSelected = false;
        #endregion

        #region Serialize <Yes> JSON <Yes> Model <Yes> Table <Yes>
        [ColumnHeaderName("MessageID"), SortOrder(6), PropertyDisplayName("ID")]
        public int ClientMessageID { get; set; }

        [SortOrder(5), PropertyDisplayName("Client ID")]
        public int ClientID { get; set; }

        [SortOrder(5), PropertyDisplayName("Client Nane")]
        public string ClientName { get; set; }

        [PropertyDisplayName("Subject"), SortOrder(3)]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Subject { get => mySubject; set { mySubject = value; OnPropertyChanged("Subject"); } }
        
        /// <summary>
        /// Subjects of up to 25 characters are kept whole; longer ones become their first 24
        /// characters plus "...", so a 30-character subject shows as 27 characters. A null subject
        /// yields an empty string: the null-conditional calls give null, which interpolates as
        /// nothing, and the lifted comparison with null is false.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string SubjectTruncated { get { return $"{Subject?.Substring(0, (Subject.Length <= 25 ? Subject.Length : 24))}{(Subject?.Length > 25 ? "..." : string.Empty)}"; } }

        [SortOrder(4), PropertyDisplayName("Message")]
        [JsonConverter(typeof(CustomJsonDecodeHtmlStringConverter))]
        public string Body { get => myBody; set { myBody = value; OnPropertyChanged("Body"); } }

        /// <summary>
        /// Also raises PrioritySymbol because that text is computed from Priority; a new property
        /// derived from Priority needs its name raised here too.
        /// </summary>
        [PropertyDisplayName("Priority"), SortOrder(5)]
        public int Priority { get => myPriority; set { myPriority = value; OnPropertyChanged("Priority"); OnPropertyChanged("PrioritySymbol"); } }

        [SortOrder(6), ColumnHeaderName("SenderID"), PropertyDisplayName("Sender ID")]
        public int SenderID { get => mySenderID; set { mySenderID = value; OnPropertyChanged("SenderID"); } }

        [SortOrder(7), PropertyDisplayName("Sender Name")]
        public string SenderName { get => mySenderName; set { mySenderName = value; OnPropertyChanged("SenderName"); } }

        /// <summary>
        /// Same scheme as SubjectTruncated with a limit of 10, so a 12-character name shows its
        /// first 9 characters followed by "...".
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore, SortOrder(3), ColumnHeaderName("SenderName")]
        public string SenderNameShort { get => $"{SenderName?.Substring(0, (SenderName.Length <= 10 ? SenderName.Length : 9))}{(SenderName?.Length > 10 ? "..." : "")}"; }

        /// <summary>
        /// Raising both formatted names keeps SentDateFormattedShort and SentDateFormattedLong in
        /// step with the stored date.
        /// </summary>
        [SortOrder(8), PropertyDisplayName("Date Sent")]
        public DateTime SentDate { get => mySentDate; set { mySentDate = value; OnPropertyChanged("SentDate"); OnPropertyChanged("SentDateFormattedShort"); OnPropertyChanged("SentDateFormattedLong"); } }

        [PropertyDisplayName("Date Read"), SortOrder(9)]
        public DateTime? ReadDate { get => myReadDate; set { myReadDate = value; OnPropertyChanged("ReadDate"); OnPropertyChanged("ReadDateFormatted"); } }

        #endregion
        #region Serialize <No> JSON <Yes> Model <No> Table <Yes>
        /// <summary>
        /// Both checks are needed because a default DateTime held in the nullable is treated as
        /// unread, the same as no value.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore, SortOrder(2), ColumnHeaderName("ReadStatus")]
        public string ReadStatus { get { return (ReadDate.HasValue == false ? "Unread" : (ReadDate.Equals(DateTime.MinValue) ? "Unread" : "Read")); } }

        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore, SortOrder(2), ColumnHeaderName("IsUnread")]
        public bool IsUnread { get { return (ReadDate.HasValue == false ? true : (ReadDate.Equals(DateTime.MinValue) ? true : false)); } }

        #endregion
        #region Serialize <No> JSON <Yes> Model <No> Code Behind <Yes> JS Table <Yes>
        /// <summary>
        /// Returns the envelope icon path while the message is unread (null or MinValue read date)
        /// and an empty string once a real read date is set.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string ImagePath
        {
            get
            {
                if(ReadDate.HasValue == false)
                {
                    return "../Images/mail_small.png";
                }
                else
                {
                    if(ReadDate.Equals(DateTime.MinValue) == true)
                    {
                        return "../Images/mail_small.png";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        #endregion
        #region Serialize <No> JSON <Yes> Code Behind <Yes>
        /// <summary>
        /// Day names and the AM/PM designator follow the current culture; "ddd MM/dd/yy" gives an
        /// abbreviated weekday, then two-digit month, day and year.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore, SortOrder(4), ColumnHeaderName("SentDate")]
        public string SentDateFormattedShort { get { return SentDate.ToString("ddd MM/dd/yy"); } }

        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string SentDateFormattedLong { get { return SentDate.ToString("dddd, MMMM dd, yyyy hh:mm tt"); } }

        /// <summary>
        /// Adds a 12-hour time to the short form, with the AM/PM designator after a colon as the
        /// "hh:mm:tt" pattern dictates.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string ReadDateFormatted { get { return (ReadDate.HasValue == false ? "Unread" : (ReadDate.Equals(DateTime.MinValue) ? "Unread" : ReadDate.Value.ToString("ddd MM/dd/yy hh:mm:tt"))); } }

        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string ReadDateFormattedShort { get { return (ReadDate.HasValue == false ? "Unread" : (ReadDate.Equals(DateTime.MinValue) ? "Unread" : ReadDate.Value.ToString("ddd MM/dd/yy"))); } }

        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public bool IsSelected { get => myIsSelected; set { myIsSelected = value; OnPropertyChanged("IsSelected"); } }

        #endregion
        #region Serialize <No> JSON <Yes> declared as property just so it's not serialized
        /// <summary>
        /// Only MessagePriority.HIGH yields "!"; every other value, including integers outside the
        /// enum, yields an empty string.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore]
        public string PrioritySymbol { get { return (Priority == (int)MessagePriority.HIGH ? "!" : string.Empty); } }

        /// <summary>
        /// Maps the four listed MessagePriority values to their enum names, and any other stored
        /// integer to an empty string.
        /// </summary>
        [XmlIgnore, ColumnHeaderIgnore, PropInfoIgnore, JsonIgnore, SortOrder(1), ColumnHeaderName("PriorityStatus")]
        public string PriorityStatus { get { return (Priority == (int)MessagePriority.NONE ? MessagePriority.NONE.ToString() :
                                                    (Priority == (int)MessagePriority.LOW ? MessagePriority.LOW.ToString() :
                                                    (Priority == (int)MessagePriority.MODERATE ? MessagePriority.MODERATE.ToString() :
                                                    (Priority == (int)MessagePriority.HIGH ? MessagePriority.HIGH.ToString() : string.Empty)))); } }
        #endregion

        #endregion

        #region Constructors
        public ClientMessageModel() : base() { }
        /// <summary>
        /// Hands the source instance to the BaseModel constructor; this class adds no copying of
        /// its own.
        /// </summary>
        public ClientMessageModel(ClientMessageModel theClientMessage) : base(theClientMessage) { }
        #endregion
    }
}

/*
 * Extends the client record with values that are computed for display and are not saved. It adds
 * status image paths, count badges, row brushes, Yes/No text, joined names and addresses, and
 * formatted dates and phone numbers, all worked out from the base record and a few extra runtime
 * fields. The stored message and check-in counts raise change notifications for the derived
 * properties that read them, so bound views pick up the new text. The trespass, ban and warning
 * fields are plain auto-properties that raise no notification. Most members carry JsonIgnore and
 * XmlIgnore, so neither serializer writes them out.
 */
using WelnoVo.Common.Converters;
using WelnoVo.Common.CustomAttributes;
using Newtonsoft.Json;
using System;
using System.Windows.Media;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    /// <summary>
    /// Inherits the stored client fields and OnPropertyChanged from ClientModel. The members added
    /// here are either get-only values computed from other properties or runtime state filled in
    /// from outside.
    /// </summary>
    [Serializable]
    public class ClientModelExtended : ClientModel
    {
        #region public properties

        /// <summary>
        /// Returns a relative image path only while the IsCheckedIn flag is set, and an empty
        /// string otherwise. The path depends on the flag alone, not on CheckInCount.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string ClientCheckedInImagePath { get { if (IsCheckedIn) return "../Images/checkin.png"; else return string.Empty; } }

        /// <summary>
        /// The badge text is the CheckInCount digits, shown only while checked in. A client who is
        /// checked in with a count of 0 shows "0", and one who is not checked in shows "" whatever
        /// the count is.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string ClientCheckedInNumberIndicator { get { if (!IsCheckedIn) return string.Empty; return CheckInCount.ToString(); } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string ClientHasMessageImagePath { get { if (HasUnreadMessages) return "../Images/mail_small2.png"; else return string.Empty; } }

        /// <summary>
        /// Follows the image property above: when UnreadMessageCount is 0 or negative,
        /// HasUnreadMessages is false and this returns "". For example, a count of 4 gives "4".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string ClientHasMessageNumberIndicator { get { if (!HasUnreadMessages) return string.Empty; return UnreadMessageCount.ToString(); } }

        /// <summary>
        /// The checks run in priority order, banned then trespassed then warnings, and only the
        /// first match picks the image. A client who is both banned and trespassed therefore shows
        /// the banned image.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string ClientStatusImage { get { if (IsBanned) return "../Images/banned_small_white.png"; if (IsTrespassed) return "../Images/trespassed_small.png"; if (VerbalWarningCount > 0) return "../Images/warning_small.png"; return string.Empty; } }

        /// <summary>
        /// Shows the warning count only when ClientStatusImage has chosen the warning image. For
        /// example, 3 warnings on a client who is neither banned nor trespassed gives "3", while
        /// the same 3 on a banned client gives "" because the banned image takes the slot.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string ClientStatusNumberIndicator { get { if (IsBanned || IsTrespassed || VerbalWarningCount <= 0) return string.Empty; return VerbalWarningCount.ToString(); } }

        /// <summary>
        /// Always returns White, whatever the client's state.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public Brush ClientForeground { get { return Brushes.White; } }

        /// <summary>
        /// Every branch of the nested checks yields LightSteelBlue. The only different result is
        /// LightGray when IsDeleted is set, which is checked first.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public Brush MouseOverBackground { get { if (IsDeleted) return  Brushes.LightGray; if (!IsBanned) if (!IsTrespassed) if (VerbalWarningCount <= 0) if (!IsCheckedIn) return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; } }

        /// <summary>
        /// Uses the same layout as MouseOverBackground: a deleted client gets DarkGray, and every
        /// other combination of ban, trespass, warnings and check-in gets SteelBlue.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public Brush ItemBackground { get { if (IsDeleted) return Brushes.DarkGray; if (!IsBanned) if (!IsTrespassed) if (VerbalWarningCount <= 0) if (!IsCheckedIn) return Brushes.SteelBlue; else return Brushes.SteelBlue; else return Brushes.SteelBlue; else return Brushes.SteelBlue; else return Brushes.SteelBlue; } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public Brush ItemSelectedBackground { get { if (IsDeleted) return Brushes.LightGray; if (!IsBanned) if (!IsTrespassed) if (VerbalWarningCount <= 0) if (!IsCheckedIn) return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; else return Brushes.LightSteelBlue; } }

        /// <summary>
        /// This value is derived and has no setter, so the UnreadMessageCount setter raises its
        /// change notification instead.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public bool HasUnreadMessages { get { return UnreadMessageCount > 0; } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string UrgentMessageIndicator
        {
            get { return myUrgentMessageIndicator; }
            set
            {
                myUrgentMessageIndicator = value;
                OnPropertyChanged("UrgentMessageIndicator");
            }
        }
        /// <summary>
        /// Backing field. It is null until the setter or the copy constructor assigns it.
        /// </summary>
        string myUrgentMessageIndicator;

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public int UnreadMessageCount
        {
            get { return myUnreadMessageCount; }
            // Besides its own name, the setter notifies every property that reads this count, so
            // bound image and badge text refresh. Any new property derived from the count needs
            // its name added here. The setter raises these even when the value is unchanged.
            set
            {
                myUnreadMessageCount = value;
                OnPropertyChanged("UnreadMessageCount");
                OnPropertyChanged("HasUnreadMessages");
                OnPropertyChanged("HasUrgentUnreadMessage");
                OnPropertyChanged("ClientHasMessageImagePath");
                OnPropertyChanged("ClientHasMessageNumberIndicator");
            }
        }
        int myUnreadMessageCount;

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public bool IsCheckedIn
        {
            get
            {
                return myIsCheckedIn;
            }
            // The flag is stored apart from CheckInCount. Setting it does not change the count,
            // and setting the count does not change the flag.
            set
            {
                myIsCheckedIn = value;
                OnPropertyChanged("IsCheckedIn");
                OnPropertyChanged("ClientCheckedInImagePath");
                OnPropertyChanged("ClientCheckedInNumberIndicator");
            }
        }
        bool myIsCheckedIn;

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public int CheckInCount
        {
            get
            {
                return myCheckInCount;
            }
            // Raises IsCheckedIn along with the badge properties even though the flag is not
            // changed here, so views re-read the check-in state whenever the count moves.
            set
            {
                myCheckInCount = value;
                OnPropertyChanged("CheckInCount");
                OnPropertyChanged("IsCheckedIn");
                OnPropertyChanged("ClientCheckedInImagePath");
                OnPropertyChanged("ClientCheckedInNumberIndicator");
            }
        }
        int myCheckInCount;

        /// <summary>
        /// Turns the stored check-in flag into "Yes" or "No" text. The Formatted properties below
        /// follow the same pattern for their own flags.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [SortOrder(1)]
        public string IsCheckedInFormatted 
        { get { if (!IsCheckedIn) return "No"; else return "Yes"; } 
        }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Is Deleted")]
        [SortOrder(37)]
        public string IsDeletedFormatted
        {
            get { if (!IsDeleted) return "No"; else return "Yes"; }
        }

        /// <summary>
        /// Unlike its neighbours, this is not marked JsonIgnore. Json.NET writes it through
        /// CustomJsonBooleanConverter.
        /// </summary>
        [JsonConverter(typeof(CustomJsonBooleanConverter))]
        public string IsInactiveFormatted
        {
            get { if (!IsInactive) return "No"; else return "Yes"; }
        }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullName
        {
            // The middle name and its trailing space are added only when the middle name is
            // non-empty. A null or empty value adds nothing, because string concatenation treats
            // null as empty. For example, First="A", Middle=null, Last="C" gives "A C", and
            // Middle="B" gives "A B C".
            get { return FirstName + " " + (!string.IsNullOrEmpty(MiddleName) ? MiddleName + " ": MiddleName) + LastName; }
        }
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullNameWithNickname 
        { get { return FirstName + " " +  (!string.IsNullOrEmpty(MiddleName) ? MiddleName + " ": MiddleName) + LastName + (string.IsNullOrEmpty(Nickname) ? string.Empty :  " (" + Nickname + ")"); } 
        }

        /// <summary>
        /// Puts ClientID in front of the same name text as FullNameWithNickname. The nickname is
        /// added in parentheses only when it is non-empty, for example "12 A C (D)".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullClientIdentifier
        { get { return ClientID + " " + FirstName + " " +  (!string.IsNullOrEmpty(MiddleName) ? MiddleName + " ": MiddleName) + LastName + (string.IsNullOrEmpty(Nickname) ? string.Empty :  " (" + Nickname + ")"); } 
        }

        /// <summary>
        /// Holds the same parts as FullClientIdentifier, with ClientID moved to the end after a
        /// space.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullClientIdentifierReverse { get { return FirstName + " " +  (!string.IsNullOrEmpty(MiddleName) ? MiddleName + " ": MiddleName) + LastName + (string.IsNullOrEmpty(Nickname) ? string.Empty :  " (" + Nickname + ")")+ " " + ClientID; } }

        /// <summary>
        /// Joins the parts with fixed separators and does not skip empty ones. An empty
        /// AddressLine2 leaves a space before the first comma, for example "Line1 , City, ST
        /// 12345".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FullAddress { get { return AddressLine1 + " " + AddressLine2 + ", " + City + ", " + State + " " + Zip; } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public string FormattedCityStateZip { get { return City + ", " + State + " " + Zip; } }

        /// <summary>
        /// Reformats the value only when it is exactly 10 characters long, splitting it 3/3/4. For
        /// example, "5551234567" becomes "(555) 123-4567". Any other length is returned unchanged,
        /// and null or empty gives "".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("PhoneNumber 1")]
        [SortOrder(14)]
        public string FormattedPhoneNumbe1 { get { if (string.IsNullOrEmpty(PhoneNumber1)) return string.Empty; if (PhoneNumber1.Length == 10) return "(" + PhoneNumber1.Substring(0, 3) + ") " + PhoneNumber1.Substring(3, 3) + "-" + PhoneNumber1.Substring(6, 4); else return PhoneNumber1; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("PhoneNumber 2")]
        [SortOrder(15)]
        public string FormattedPhoneNumbe2 { get { if (string.IsNullOrEmpty(PhoneNumber2)) return string.Empty; if (PhoneNumber2.Length == 10) return "(" + PhoneNumber2.Substring(0, 3) + ") " + PhoneNumber2.Substring(3, 3) + "-" + PhoneNumber2.Substring(6, 4); else return PhoneNumber2; } }

        /// <summary>
        /// Birthdate is nullable. Both null and DateTime.MinValue count as no date and give "".
        /// Otherwise the long day-and-month pattern is used, formatted with the current culture.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropertyDisplayName("Birthdate Formatted")]
        [SortOrder(6)]
        public string BirthdateFormatted { get { if (Birthdate != null) if (Birthdate != DateTime.MinValue) return Birthdate.Value.ToString("dddd, MMMM dd, yyyy"); return string.Empty; } }

        /// <summary>
        /// Uses the same null or MinValue test as BirthdateFormatted, but the fallback text is
        /// "N/A".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(25)]
        [PropertyDisplayName("Orientation Date Formatted")]
        [PropInfoIgnore]
        public string OrientationCompletedFormatted { get { if (OrientationCompleted != null) if (OrientationCompleted != DateTime.MinValue) return OrientationCompleted.Value.ToString("dddd, MMMM dd, yyyy"); return "N/A"; } }

        /// <summary>
        /// True only when OrientationCompleted holds a value other than DateTime.MinValue. This
        /// matches the case where the formatted text above shows a date rather than "N/A". It has
        /// no ignore attributes, unlike the Formatted properties.
        /// </summary>
        public bool StandardOrientationCompleted { get { if (OrientationCompleted != null) return OrientationCompleted != DateTime.MinValue; return false; } }

        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(27)]
        [PropertyDisplayName("Covid Orientation Date Formatted")]
        [PropInfoIgnore]
        public string CovidOrientationDateFormatted { get { if (CovidOrientationDate != null) if (CovidOrientationDate != DateTime.MinValue) return CovidOrientationDate.Value.ToString("dddd, MMMM dd, yyyy"); return "N/A"; } }

        /// <summary>
        /// Follows the same rule as StandardOrientationCompleted, applied to CovidOrientationDate.
        /// </summary>
        public bool CovidOrientationCompleted { get { if (CovidOrientationDate != null) return CovidOrientationDate != DateTime.MinValue; return false; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(28)]
        [PropertyDisplayName("Is On Disability")]
        public string IsOnDisabilityFormatted { get { if (!IsOnDisability) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(29)]
        [PropertyDisplayName("Is Veteran")]
        public string IsVeteranFormatted { get { if (!IsVeteran) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(29)]
        [PropertyDisplayName("Using Church Mailing")]
        public string UsingChurchMailingFormatted { get { if (!UsingChurchMailing) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(30)]
        [PropertyDisplayName("Has Housing")]
        public string HasHousingFormatted { get { if (!HasHousing) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(31)]
        [PropertyDisplayName("Has Employment")]
        public string HasEmploymentFormatted { get { if (!HasEmployment) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(32)]
        [PropertyDisplayName("Is In Rehab")]
        public string IsInRehabFormatted { get { if (!IsInRehab) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(33)]
        [PropertyDisplayName("Currently Incarcerated")]
        public string CurrentlyIncarceratedFormatted { get { if (!CurrentlyIncarcerated) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(34)]
        [PropertyDisplayName("Needs Transportation")]
        public string NeedsTransportationFormatted { get { if (!NeedsTransportation) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(35)]
        [PropertyDisplayName("Is On Medicaid")]
        [OtherFilterColumn("Is On Medicaid")]
        public string IsOnMedicaidFormatted { get { if (!IsOnMedicaid) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(36)]
        [PropertyDisplayName("Is On Food Stamps")]
        [OtherFilterColumn("Is On Food Stamps")]
        public string IsOnFoodStampsFormatted { get { if (!IsOnFoodStamps) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(37)]
        [PropertyDisplayName("Is Registered For SWSN")]
        [OtherFilterColumn("Is Registered For SWSN")]
        public string IsSWSNRegisteredFormatted { get { if (!IsSWSNRegistered) return "No"; else return "Yes"; } }

        [JsonIgnore]
        [XmlIgnore]
        [SortOrder(38)]
        [PropertyDisplayName("Is Deceased")]
        [OtherFilterColumn("Is Deceased")]
        public string IsDeceasedFormatted { get { if (!IsDeceased) return "No"; else return "Yes"; } }

        /// <summary>
        /// CreateDate is formatted directly with a 12-hour clock and an AM/PM designator. No null
        /// or MinValue check is made here.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [PropInfoIgnore]
        [SortOrder(39)]
        [PropertyDisplayName("Create Date Formatted")]
        public string CreateDateFormatted { get { return this.CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt"); } }

        /// <summary>
        /// A plain auto-property that raises no change notification. It is read by
        /// ClientStatusImage, ClientStatusNumberIndicator and the brush properties, and any value
        /// of 0 or below counts as no warnings.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public int VerbalWarningCount { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public bool HasActiveVerbalWarnings { get; set; }

        /// <summary>
        /// This flag, IsBanned and the dates below are filled in from outside and raise no change
        /// notifications.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public bool IsTrespassed { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed Start Date")]
        public DateTime TrespassedStartDate { get; set; }

        /// <summary>
        /// Uses a short "ddd MM/dd/yy" pattern. A TrespassedStartDate that was never set is
        /// formatted as the default DateTime.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed Start Date Formatted")]
        public string TrespassedStartDateFormatted { get { return TrespassedStartDate.ToString("ddd MM/dd/yy"); } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed End Date")]
        public DateTime TrespassedEndDate { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed End Date Formatted")]
        public string TrespassedEndDateFormatted { get { return TrespassedEndDate.ToString("ddd MM/dd/yy"); } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed Duration")]
        public string TrespassedDuration { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed Remaining")]
        public string TrespassedRemaining { get; set; }

        /// <summary>
        /// Returns "" only while TrespassedEndDate is later than the current local time, and "!"
        /// otherwise. A client whose end date was never set keeps the default DateTime, which is
        /// earlier than now, so that client also gets "!".
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed Re-Orientation Overdue")]
        public string TrespassesdReOrientationOverdue { get { if (DateTime.Compare(TrespassedEndDate, DateTime.Now) > 0) return string.Empty; else return "!"; } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        public bool IsBanned { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Banned On")]
        public DateTime BannedOn { get; set; }

        /// <summary>
        /// Formats BannedOn with the same short pattern as the trespass dates.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Trespassed End Date Formatted")]
        public string BannedDateFormatted { get { return BannedOn.ToString("ddd MM/dd/yy"); } }

        [JsonIgnore]
        [XmlIgnore]
        [ColumnHeaderIgnore]
        [PropInfoIgnore]
        [PropertyDisplayName("Banned Elapsed Time")]
        public string BannedElapsedTime { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Leaves every added field at its default: counts are 0, flags are false and
        /// UrgentMessageIndicator is null.
        /// </summary>
        public ClientModelExtended()
        {
        }

        /// <summary>
        /// Copies the extra runtime fields after the base constructor has copied the stored client
        /// fields. VerbalWarningCount is not copied, so it stays 0 on the new instance.
        /// </summary>
        public ClientModelExtended(ClientModelExtended theClientModel)
            : base(theClientModel)
        {
            // With a null source, the added fields keep their defaults and no property setter
            // runs.
            if (theClientModel == null)
                return;

            // the verbal warning count stays 0: the verbal warnings list counts a client's warnings up from its copy
            UrgentMessageIndicator = theClientModel.UrgentMessageIndicator;
            // These assignments go through the setters, so each one raises its change
            // notifications during construction. IsCheckedIn is copied before CheckInCount, and
            // both come from the source object.
            UnreadMessageCount = theClientModel.UnreadMessageCount;
            IsCheckedIn = theClientModel.IsCheckedIn;
            CheckInCount = theClientModel.CheckInCount;
            HasActiveVerbalWarnings = theClientModel.HasActiveVerbalWarnings;
            IsTrespassed = theClientModel.IsTrespassed;
            TrespassedStartDate = theClientModel.TrespassedStartDate;
            TrespassedEndDate = theClientModel.TrespassedEndDate;
            TrespassedDuration = theClientModel.TrespassedDuration;
            TrespassedRemaining = theClientModel.TrespassedRemaining;
            IsBanned = theClientModel.IsBanned;
            BannedOn = theClientModel.BannedOn;
            BannedElapsedTime = theClientModel.BannedElapsedTime;
        }
        #endregion

    }
}

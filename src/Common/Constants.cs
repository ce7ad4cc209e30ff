/*
 * Holds only compile-time constants, grouped into nested types by topic: display labels, setting
 * key names, local file-name patterns, REST path templates, .NET date format patterns, image paths
 * and status text. Nothing here runs, so there is no shared state and no call order to respect.
 * The templates contain numbered slots such as {0} that string.Format fills, so the caller
 * supplies the pieces in slot order. Several values are repeated with identical text in more than
 * one nested type, and each copy is a separate constant.
 */
using Newtonsoft.Json;

namespace WelnoVo.Common
{
    /// <summary>
    /// Every member is const, so it is read through the type, as in Constants.APP_TITLE or
    /// Constants.Uri.GET_STATES_REST. The C# compiler copies a const value into each assembly that
    /// uses it, so an assembly built against an older value keeps that value until it is rebuilt.
    /// </summary>
    public class Constants
    {
        public const string APP_TITLE = "WelnoVo 1.0";
        public const string XML_ROOT_ACTIVITY_LOG = "ArrayOfActivityLogModel";
        public const string XML_ROOT_ERROR_LOG = "ArrayOfErrorLogModel";
        public const string XML_ROOT_EVENT_TYPES = "EventTypes";
        public const string XML_ROOT_ACTIVITY_TYPES = "ActivityTypes";
        public const string XML_ROOT_SERVICE_TYPES = "ServiceTypes";
        public const string XML_ROOT_CLIENT_TYPES = "ClientTypes";
        public const string XML_ROOT_STATES = "States";
        public const string XML_ROOT_CLIENT_MODEL_EXTENDED = "ArrayOfClientModelExtended";
        /// <summary>
        /// A single line-feed character, not the two-character carriage return plus line feed pair;
        /// being a char, it can be passed straight to string.Split(char) or IndexOf(char).
        /// </summary>
        public const char NEW_LINE = '\n';
        public const string ERROR_CODE = "ErrorCode";
        public const string DEFAULT_NO_VALUE = "None";
        public const string DEFAULT_STATE = "Colorado";
        public const string GENERAL_USERNAME = "System";
        /// <summary>
        /// Kept as text rather than an int, so any leading zero survives; an int would drop it.
        /// </summary>
        public const string GENERAL_USER_PIN = "010101";
        public const string COLUMNS = "Columns";
        public const string ALL_COLUMNS = "All Columns";
        /// <summary>
        /// string.Format fills {0}; with a folder path P the result reads "Report Location: P".
        /// </summary>
        public const string SAVE_LOCATION = "Report Location: {0}";
        public const string SELECT = "Select...";

        /// <summary>
        /// These five labels have the same text as the first five in the nested Calendar type,
        /// where the six-month one is named MONTHS_6 instead of MONTH_6; they are separate
        /// constants, so editing one set leaves the other unchanged.
        /// </summary>
        public const string TODAY = "Today";
        public const string WEEK_1 = "1 Week";
        public const string MONTH_1 = "1 Month";
        public const string MONTH_6 = "6 Months";
        public const string YEAR_1 = "1 year";

        public const int GENERAL_USER_ID = 99;
        /// <summary>
        /// A plain number of years. AppSettingsKeys.SENIOR_CITIZEN_AGE only names a key, and
        /// nothing in this file links that key's value to this number.
        /// ClientModelColumns.AGE_RANGE_4 starts at 60, so an age of 62 matches that label's band
        /// while staying below this threshold.
        /// </summary>
        public const int SENIOR_AGE = 65;

        public const string ENHANCED_SEARCH = "Enhanced Search";
        public const string TRESPASSED_SEARCH = "Trespassed Search";
        public const string STANDARD_SEARCH = "Standard Search";
        public const string ALL = "All";
        public const string YES = "Yes";
        public const string NO = "No";
        public const string TOTAL_VOLUNTEER_DAYS_HOURS_WORKED = "Total volunteers' Days | Hours Worked";
        public const string MALE = "Male";
        public const string FEMALE = "Female";
        public const string OTHER = "Other";
        public const string STANDARD = "Standard";
        public const string COVID = "Covid";

        public const string ACTIVITY_TYPE = "ActivityType";
        public const string EVENT_TYPE = "EventType";
        /// <summary>
        /// Differs from ACTIVITY_TYPE_EVENT_TYPE below only by the trailing Rel, so using one in
        /// place of the other still compiles.
        /// </summary>
        public const string ACTIVITY_TYPE_EVENT_TYPE_REL = "ActivityTypeEventTypeRel";

        public const string ACTIVITY_TYPE_EVENT_TYPE = "ActivityTypeEventType";
        /// <summary>
        /// Upper case, unlike most labels here, so a case-sensitive comparison with "New" does not
        /// match.
        /// </summary>
        public const string NEW = "NEW";
        public const string FROM = "From";
        public const string TO = "To";
        public const string NO_DATA = "No Data";
        public const string THIS_PC = "This PC";

        /// <summary>
        /// These four status words are upper case and SERVER_ERROR contains an underscore, so they
        /// read as codes rather than sentences.
        /// </summary>
        public const string SUCCESS = "SUCCESS";
        public const string SERVER_ERROR = "SERVER_ERROR";
        public const string SKIPPED = "SKIPPED";
        public const string ERROR = "ERROR";

        /// <summary>
        /// The parentheses are part of the value, so "Name " + this yields "Name (Default)" and any
        /// space must be added by the caller.
        /// </summary>
        public const string PARENS_DEFAULT_PARENS = "(Default)";

        public class ControlDescriptions
        {
            public const string SYSTEM_CATEGORIES = "System Categories";
            public const string DONATION_TYPES = "Donation Types";
            public const string MISCELLANEOUS = "Miscellaneous";
            public const string DEMOGRAPHICS = "Demographics";
            public const string ETHNICITIES = "Ethnicities";
            public const string GEOGRAPHY = "Geography";
            /// <summary>
            /// Same text as XML_ROOT_STATES and ControlDescriptions.STATES in other groups, so the
            /// text alone does not tell them apart.
            /// </summary>
            public const string STATES = "States";
            public const string APPLICATION_SETTINGS = "Application Settings";
        }

        public class Messages
        {
            public const string NONE_CONFIGURED = "None Configured";

        }
        public class DataObjectFormats
        {

            /// <summary>
            /// Same text as the outer ACTIVITY_TYPE, but a separate constant.
            /// </summary>
            public const string ActivityTypeFormat = "ActivityType";
        }

        /// <summary>
        /// These are values, not keys. CUSTOMER_NAME shares its member name with
        /// AppSettingsKeys.CUSTOMER_NAME, whose value is key text, so qualify the type when
        /// referring to either.
        /// </summary>
        public class AppConfigDefaults
        {
            public const string CUSTOMER_NAME = "WelnoVo";
            public const string CONNECTION_STRING = "WelnoVoBase";
        }

        /// <summary>
        /// Each value is spelled exactly like its member name, and that text is the key itself.
        /// Changing the text changes which entry a lookup finds, while every use still compiles.
        /// </summary>
        public class AppSettingsKeys
        {
            public const string APPLICATION_NAME = "APPLICATION_NAME";

            public const string CUSTOMER_NAME = "CUSTOMER_NAME";
            public const string APPLICATION_ICON_PATH = "APPLICATION_ICON_PATH";

            public const string DATABASE_SERVER_ADDRESS = "DATABASE_SERVER_ADDRESS";
            public const string BASE_SERVER_CONNECTIONSTRING = "BASE_SERVER_CONNECTIONSTRING";

            public const string USER_IMAGE_SOURCE_URL_BASE = "USER_IMAGE_SOURCE_URL_BASE";
            public const string CLIENT_IMAGE_SOURCE_URL_BASE = "CLIENT_IMAGE_SOURCE_URL_BASE";
            public const string VOLUNTEER_IMAGE_SOURCE_URL_BASE = "VOLUNTEER_IMAGE_SOURCE_URL_BASE";
            public const string DONOR_IMAGE_SOURCE_URL_BASE = "DONOR_IMAGE_SOURCE_URL_BASE";

            public const string INSTALLER_URL = "INSTALLER_URL";

            public const string FILE_PATH_AUDIT_LOGS = "FILE_PATH_AUDIT_LOGS";
            public const string FILE_PATH_ERROR_LOGS = "FILE_PATH_ERROR_LOGS";

            public const string FILE_NAME_AUDIT_LOG = "FILE_NAME_AUDIT_LOG";
            public const string FILE_NAME_ERROR_LOG = "FILE_NAME_ERROR_LOG";

            public const string SENIOR_CITIZEN_AGE = "SENIOR_CITIZEN_AGE";
            public const string DEFAULT_STATE = "DEFAULT_STATE";

            public const string VERIFY_COVID_ORIENTATION = "VERIFY_COVID_ORIENTATION";

            public const string CHECK_IN_ALERT_HAS_HOUSING = "CHECK_IN_ALERT_HAS_HOUSING";
            public const string CHECK_IN_RESTRICTIONS_HAS_HOUSING = "CHECK_IN_RESTRICTIONS_HAS_HOUSING";
        }

        /// <summary>
        /// Month names are full English names in calendar order and do not follow the current
        /// culture.
        /// </summary>
        public class Calendar
        {
            public const string TODAY = "Today";
            public const string WEEK_1 = "1 Week";
            public const string MONTH_1 = "1 Month";
            public const string MONTHS_6 = "6 Months";
            public const string YEAR_1 = "1 year";

            public const string JANUARY = "January";
            public const string FEBRUARY = "February";
            public const string MARCH = "March";
            public const string APRIL = "April";
            public const string MAY = "May";
            public const string JUNE = "June";
            public const string JULY = "July";
            public const string AUGUST = "August";
            public const string SEPTEMBER = "September";
            public const string OCTOBER = "October";
            public const string NOVEMBER = "November";
            public const string DECEMBER = "December";
            /// <summary>
            /// The year entries are fixed strings, not computed from the clock, and they are text,
            /// so comparing them with an int year needs parsing.
            /// </summary>
            public const string YEAR_2018 = "2018";
            public const string YEAR_2019 = "2019";
            public const string YEAR_2020 = "2020";
            public const string YEAR_2021 = "2021";
        }

        /// <summary>
        /// Column labels with spaces and, in LOCKER_NUMBER and MEDICAID_NUMBER, a '#'. The
        /// "Formatted" entries are separate labels from their plain counterparts.
        /// </summary>
        public class ClientModelColumns
        {
            public const string CLIENT_TYPE = "Client Type";
            public const string GENDER = "Gender";
            public const string SOURCE_OF_BUSINESS = "Source Of Business";
            public const string BIRTHDATE = "Birthdate";
            public const string BIRTHDATE_FORMATTED = "Birthdate Formatted";
            public const string LOCKER_NUMBER = "Locker #";
            /// <summary>
            /// The four labels describe bands that cover every whole age from 0 upward with no
            /// overlap: 17 falls under AGE_RANGE_1, 18 under AGE_RANGE_2, 59 under AGE_RANGE_3 and
            /// 60 under AGE_RANGE_4. The strings carry no logic, so editing the numbers changes
            /// only the text.
            /// </summary>
            public const string AGE_RANGE_1 = "Ages 0-17";
            public const string AGE_RANGE_2 = "Ages 18-49";
            public const string AGE_RANGE_3 = "Ages 50-59";
            public const string AGE_RANGE_4 = "Ages 60+";
            public const string IS_ON_DISABILITY = "Is On Disability";
            public const string IS_VETERAN = "Is Veteran";
            public const string USING_CHURCH_MAILING = "Using Church Mailing";
            public const string HAS_HOUSING = "Has Housing";
            public const string IS_LIVING_IN_VEHICLE = "Is Living In Vehicle";
            public const string HAS_EMPLOYMENT = "Has Employment";
            public const string IS_IN_REHAB = "Is In Rehab";
            public const string CURRENTLY_INCARCERATED = "Currently Incarcerated";
            public const string NEEDS_TRANSPORTATION = "Needs Transportation";
            public const string IS_ON_MEDICAID = "Is On Medicaid";
            public const string MEDICAID_NUMBER = "Medicaid #";
            public const string IS_ON_FOOD_STAMPS = "Is On Food Stamps";
            public const string IS_INACTIVE = "Is Inactive";
            public const string IS_SWSN_REGISTERED = "Is Registered For SWSN";
            public const string IS_DECEASED = "Is Deceased";
            public const string IS_DELETED = "Is Deleted";
            public const string DATE_ADDED = "Date Added";
            public const string DATE_ADDED_FORMATTED = "Date Added Formatted";
            public const string CREATE_DATE = "Create Date";
            public const string CREATE_DATE_FORMATTED = "Create Date Formatted";
        }

        /// <summary>
        /// CLIENT_TYPE, BIRTHDATE, GENDER and CREATE_DATE have the same text as members of
        /// ClientModelColumns, and ALL matches the outer ALL, so a string compare alone cannot tell
        /// which group a value came from.
        /// </summary>
        public class SearchCategory
        {
            public const string ALL = "All";
            public const string GENERAL = "General";
            public const string CLIENT_TYPE = "Client Type";
            public const string ID_OR_NAME = "ID Or Name";
            public const string ID_NAME_DESCRIPTION_NOTE = "ID, Name, Descriptions, Or Note";
            public const string ORGANIZATION = "Organization";
            public const string DONATION_VALUE = "Donation Value";
            public const string ADDRESS = "Address";
            public const string BIRTHDATE = "Birthdate";
            /// <summary>
            /// Written without a space, unlike the other multi-word categories here.
            /// </summary>
            public const string PHONE_NUMBER = "PhoneNumber";
            public const string REFERRAL_SOURCE = "Referral Source";
            public const string FAMILY_MEMBER_COUNT = "Family Member Count";
            public const string GENDER = "Gender";
            public const string ORIENTATION_DATE = "Orientation Date";
            public const string COVID_ORIENTATION_DATE = "Covid Orientation Date";
            public const string CREATE_DATE = "Create Date";
            public const string PUNCH_INS = "Punch INs";
            public const string PUNCH_OUTS = "Punch OUTs";
            public const string DURATION = "Duration";
            public const string ALL_NOTES = "All Notes";
            public const string PUNCH_IN_NOTE = "Punch IN Note";
            public const string PUNCH_OUT_NOTE = "Punch OUT Note";
            public const string DONOR_ADD_DATE = "Donor Add Date";
            public const string DONATION_ADD_DATE_ACTUAL = "Donation Date Actual";
            public const string DONATION_ADD_DATE = "Donation Add Date";
            /// <summary>
            /// Unlike the display text above, these values repeat their member names in upper case
            /// with underscores.
            /// </summary>
            public const string IS_PAID_WORKER_YES = "IS_PAID_WORKER_YES";
            public const string IS_PAID_WORKER_NO = "IS_PAID_WORKER_NO";
        }

        public class ReportNames
        {
            public const string CLIENTS = "Clients";
            public const string CHECK_INS = "Check-Ins";
            public const string VERBAL_WARNINGS = "Verbal Warnings";
            public const string TRESPASSED = "Trespassed";
            public const string BANNED = "Banned";
            public const string VOLUNTEERS = "Volunteers";
            public const string VOLUNTEERS_TIME_CLOCK_ENTRIES = "Volunteers Time Clock Entries";
            public const string CLIENT_NOTES = "Client Notes";
            public const string DONATIONS = "Donations";
        }

        /// <summary>
        /// These values have no spaces or hyphens: ReportNames.CHECK_INS is "Check-Ins", while this
        /// CHECK_INS is "ClientCheckIns". Member names across the two groups do not always match
        /// either, as ReportNames.CLIENTS and CLIENT_DATA show.
        /// </summary>
        public class ReportFileNames
        {
            public const string CLIENT_DATA = "ClientData";
            public const string CHECK_INS = "ClientCheckIns";
            public const string VERBAL_WARNINGS = "VerbalWarnings";
            public const string VOLUNTEER_DATA = "VolunteerData";
            public const string VOLUNTEER_TIME_CLOCK_ENTRY_DATA = "VolunteerTimeClockEntryData";
            public const string TRESPASSED = "Trespassed";
            public const string BANNED = "Banned";
            public const string CLIENT_NOTES = "ClientNotes";
            public const string DONATIONS = "Donations";
        }

        public class FieldHints
        {
            public const string CLIENT_SEARCH = "Search Client by ID or Name...";
            public const string LOG_SEARCH = "Search audit logs...";
            public const string SEARCH = "Search...";
            public const string SEARCH_ETC = "Search by ID, name, keyword etc...";
        }

        /// <summary>
        /// Single words with no spaces, written in mixed case; being plain strings, a misspelling
        /// is not caught at compile time.
        /// </summary>
        public class Tabs
        {
            public const string DASHBOARD = "Dashboard";
            public const string CHECKIN = "CheckIn";
            public const string ADDNEWCLIENT = "AddNewClient";
            public const string SENDMESSAGE = "SendMessage";
            public const string ADDNOTE = "AddNote";
            public const string ADMINTOOLS = "AdminTools";
        }

        public class CommandParameters
        {
            /// <summary>
            /// ALL, BANNED and TRESPASSED repeat text found in SearchCategory, ReportNames and
            /// ClientStatus, each kept as a separate constant.
            /// </summary>
            public const string ALL = "All";
            public const string BANNED = "Banned";
            public const string TRESPASSED = "Trespassed";
            public const string VERBALWARNINGS = "VerbalWarnings";
            public const string UNREADMESSAGES = "UnreadMessages";
            public const string CHECKEDIN = "CheckedIn";
            public const string ADDNEW = "AddNew";
            public const string VIEW = "View";
            public const string EDIT = "Edit";
            public const string DELETE = "Delete";
        }

        public class UriHeaders
        {
            /// <summary>
            /// Accept is the standard HTTP request header listing the response media types a client
            /// takes. Sent with the value below, it asks the server for JSON.
            /// </summary>
            public const string HEADER_ACCEPT = "Accept";
            public const string HEADER_VALUE_APPLICATION_JSON = "application/json";
        }

        public class ErrorMessages
        {
            /// <summary>
            /// Each message is a full sentence ending in a period, so appending more text needs its
            /// own spacing.
            /// </summary>
            public const string CONNECTION_FAILED = "Could not connect to cloud servers.";
            public const string INVALID_LOGIN = "Invalid PIN entered. Please try another PIN.";
            public const string ADD_NEW_RECORD_FAILED = "Could not create a new record.";
            public const string DELETE_RECORD_FAILED = "Could not delete record.";
            public const string NO_RECORDS_FOUND = "No records found.";
            public const string UPDATE_RECORD_FAILED = "Could not update record.";
        }

        public class InfoMessages
        {
            public const string CLIENTS_REFRESHED = "Clients refreshed";
        }

        /// <summary>
        /// .NET custom date and time format strings. hh is the 12-hour clock, HH the 24-hour clock,
        /// tt the AM/PM designator, dddd the full weekday name, ddd its abbreviation and MMMM the
        /// full month name. The member names do not always match the pattern text, so read the
        /// text.
        /// </summary>
        public class Formatting
        {
            /// <summary>
            /// 12-hour with no designator, so 1 AM and 1 PM both print as 01:00.
            /// </summary>
            public const string TIME_hhmm = "hh:mm";
            /// <summary>
            /// Year first with a 24-hour clock, the yyyy-MM-dd HH:mm:ss shape MySQL accepts for
            /// DATETIME literals; 3:05:09 PM prints its time part as 15:05:09.
            /// </summary>
            public const string DATE_MYSQL_yyyy_MM_dd_hh_mm_ss = "yyyy-MM-dd HH:mm:ss";
            public const string DATE_MMMM_dd_yyyy_dddd = "dddd, MMMM dd, yyyy";
            /// <summary>
            /// The colon before tt puts a colon in front of the designator, so the time ends as
            /// 03:05:PM. DATE_dddd__dd_MMMM_yyyy_hhmm_tt uses a space instead and ends as 03:05 PM.
            /// The weekday token here is dddd, the full name.
            /// </summary>
            public const string DATE_MMMM_dd_yyyy_ddd_hhmmtt = "dddd, MMMM dd, yyyy hh:mm:tt";
            public const string DATE_MMMM_dd_yyyy_ddd_hhmmss_tt = "dddd, MMMM dd, yyyy hh:mm:ss tt";
            /// <summary>
            /// The FILE_PATH patterns use underscores where the display patterns use commas,
            /// spaces, slashes or colons. That keeps the output free of / and :, which Windows does
            /// not allow in file names.
            /// </summary>
            public const string FILE_PATH_DATE_MMMM_dd_yyyy_dddd = "MMMM_dd_yyyy_dddd";
            public const string DATE_dddd__dd_MMMM_yyyy_hhmm_tt = "dddd, MMMM dd, yyyy hh:mm tt";
            /// <summary>
            /// In a .NET format string, / is the culture's date separator and : its time separator,
            /// not literal characters. Under a culture whose date separator is a dot, MM/dd prints
            /// with a dot.
            /// </summary>
            public const string DATE_ddd__MM_SLASH_dd = "ddd MM/dd";
            public const string DATE_ddd__MM_SLASH_dd_SLASH_yy = "ddd MM/dd/yy";
            public const string DATE_ddd__MM_SLASH_dd_SLASH_yy_hhmmtt = "ddd MM/dd/yy hh:mm:tt";
            public const string FILE_PATH_DATE_MMMM_dd_yyyy_dddd_hhmmtt = "MMMM_dd_yyyy_dddd_hhmmtt";
            public const string FILE_PATH_DATE_MMMM_dd_yyyy = "MMMM_dd_yyyy";
            /// <summary>
            /// Year, month and day come first, so names made with this pattern sort by day as text.
            /// Within one day, hh is 12-hour and tt follows, so 0100PM sorts before 1100AM even
            /// though it is later.
            /// </summary>
            public const string FILE_PATH_DATE_yyyyMMdd_hhmmtt = "yyyyMMdd_hhmmtt";
            /// <summary>
            /// Three slots, and {0} runs straight into {1} with no separator, so {0} must bring its
            /// own trailing slash: "B/", "7" and "a" give "B/7_a.jpg".
            /// </summary>
            public const string USER_IMAGE_DEFAULT = "{0}{1}_{2}.jpg";

        }

        /// <summary>
        /// Relative paths starting with ../ resolve against the location of whatever uses them, not
        /// a fixed root.
        /// </summary>
        public class ImagePaths
        {
            public const string TRESPASSED_SMALL = "../Images/trespassed_small.png";
            public const string TRESPASSED_SMALL_GRAY = "../Images/trespassed_small_gray.png";
            public const string TRESPASSED = "../Images/trespassed.png";
            public const string BANNED_SMALL_GRAY = "../Images/banned_small_gray.png";
            public const string BANNED_SMALL_WHITE = "../Images/banned_small_white.png";
            public const string BANNED_2 = "../Images/banned2.png";
            public const string BANNED_ICON_WHITE = "../Images/banned_icon_white.png";
            public const string CHECK_IN = "../Images/checkin.png";
            public const string CHECK_IN_ICON_WHITE = "../Images/check_in_icon_white.png";
            public const string CHECK_MARK = "../Images/checkmark.png";
            public const string CHECK_MARK_SMALL = "../Images/checkmark_small.png";
            public const string CAUTION_ICON_WHITE = "../Images/caution_icon_white.png";
            public const string CONTACT_INFO_ICON_WHITE = "../Images/contact_info_icon_white.png";
            public const string DETAILS_ICON_WHITE = "../Images/details_icon_white.png";
            public const string INACTIVE_BLACK = "../Images/inactive_logo_small.png";
            public const string INFO_ICON_WHITE = "../Images/info_icon_white.png";
            public const string FAMILY_ICON_WHITE = "../Images/family_icon_white.png";
            public const string MAIL_SMALL2 = "../Images/mail_small2.png";
            public const string MAIL_SMALL = "../Images/mail_small.png";
            public const string MAIL_SMALL_WHITE = "../Images/mail_small_white.png";
            public const string NOTES_ICON_WHITE = "../Images/notes_icon_white.png";
            public const string QUESTION_MARKS = "../Images/questionmarks2.png";
            public const string QUESTION_MARKS_GREEN = "../Images/questionmarks2_green.png";
            public const string TRESPASSED_ICON_WHITE = "../Images/trespassed_icon_white.png";
            public const string USER_DEFAULT_ROOT = "../Images/user.png";
            /// <summary>
            /// A bare file name of the same image that USER_DEFAULT_ROOT gives with its folder;
            /// Uri.CLIENT_IMAGE_SOURCE_DEFAULT holds the same text as USER_DEFAULT_ROOT.
            /// </summary>
            public const string USER_DEFAULT = "user.png";
            public const string WARNING_SMALL = "../Images/warning_small.png";
        }

        /// <summary>
        /// Inside Constants and its nested types, the simple name Uri binds to this class rather
        /// than System.Uri, so System.Uri must be written in full there.
        /// </summary>
        public class Uri
        {
            /// <summary>
            /// Local file names. The {0} entries take one string.Format argument, so client ID 42
            /// in URI_ACTIVITY_LOG gives "ActivityLog_ClientID42.XML". Some extensions here are
            /// .XML and others .xml.
            /// </summary>
            public const string URI_CLIENTS_XML = "Clients.xml";
            public const string URI_CLIENTS_BACKUP_XML = "Clients_Backup_{0}.xml";
            public const string URI_CLIENTS_CLOUD_XML = "Clients_{0}.xml";
            public const string URI_ACTIVITY_LOG = "ActivityLog_ClientID{0}.XML";
            public const string URI_ACTIVITY_LOGS_BACKUP = "ActivityLogs_{0}.XML";
            public const string URI_ERROR_LOG_XML = "ErrorLog_{0}.xml";
            public const string URI_AUDIT_LOG_TXT = "AuditLog_{0}.txt";
            public const string URI_APP_CONFIG_XML = "AppConfig.xml";
            public const string URI_EVENT_TYPES_XML = "EventTypes.xml";
            public const string URI_ACTIVITY_TYPES_XML = "ActivityTypes.xml";
            public const string URI_ACTIVITY_TYPE_EVENT_TYPE_RELS_XML = "ActivityTypeEventTypeRels.xml";
            public const string URI_SERVICE_TYPES_XML = "ServiceTypes.xml";
            public const string URI_CLIENT_TYPES_XML = "ClientTypes.xml";
            public const string URI_STATES_XML = "States.xml";
            public const string CLIENT_IMAGE_SOURCE_DEFAULT = "../Images/user.png";

            /// <summary>
            /// {0} takes a base address with no trailing slash because each template supplies its
            /// own: base B gives "B/registration/post/", while a base ending in a slash gives
            /// "B//registration/post/". Each template has only this one slot, and string.Format
            /// ignores extra arguments, so an ID passed as a second argument never appears in the
            /// path.
            /// </summary>
            public const string POST_REGISTRATION_REGISTER = "{0}/registration/post/";

            public const string PUT_USERS_REST = "{0}/users/put/";
            public const string POST_USERS_REST = "{0}/users/post/";
            public const string GET_ALL_USERS = "{0}/users/get/";
            public const string GET_USER_BY_USERID_REST = "{0}/userid/get/";
            public const string GET_USER_BY_PIN_REST = "{0}/userpin/get/";
            public const string DELETE_USER_REST = "{0}/user/delete/";
            public const string DELETE_USERS_REST = "{0}/users/delete/";

            public const string PUT_VOLUNTEERS_REST = "{0}/volunteers/put/";
            public const string POST_VOLUNTEERS_REST = "{0}/volunteers/post/";
            public const string POST_VOLUNTEERS_PW_REST = "{0}/volunteers/pw/post/";
            public const string GET_ALL_VOLUNTEERS = "{0}/volunteers/get/";
            public const string GET_VOLUNTEER_BY_VOLUNTEERID_REST = "{0}/volunteer/id/get/";
            public const string GET_VOLUNTEER_BY_USERNAME_REST = "{0}/volunteer/username/get/";
            public const string GET_VOLUNTEER_BY_ENABLED_REST = "{0}/volunteer/enabled/get/";
            public const string DELETE_VOLUNTEER_REST = "{0}/volunteer/delete/";
            public const string DELETE_VOLUNTEERS_REST = "{0}/volunteers/delete/";
            public const string PUT_VOLUNTEER_TIME_CLOCK_ENTRIES_REST = "{0}/volunteers/timeClockEntries/put/";
            public const string POST_VOLUNTEER_TIME_CLOCK_ENTRIES_REST = "{0}/volunteers/timeClockEntries/post/";
            public const string GET_ALL_VOLUNTEERS_TIME_CLOCK_ENTRIES = "{0}/volunteers/timeClockEntries/get/";
            /// <summary>
            /// GET_ALL_VOLUNTEER_TIME_CLOCK_ENTRIES and GET_VOLUNTEER_TIME_CLOCK_ENTRIES have
            /// identical text and yield the same path. GET_ALL_VOLUNTEERS_TIME_CLOCK_ENTRIES
            /// differs only by volunteers versus volunteer.
            /// </summary>
            public const string GET_ALL_VOLUNTEER_TIME_CLOCK_ENTRIES = "{0}/volunteer/timeClockEntries/get/";
            public const string GET_VOLUNTEER_TIME_CLOCK_ENTRIES = "{0}/volunteer/timeClockEntries/get/";
            public const string GET_VOLUNTEER_TIME_CLOCK_ENTRY_REST = "{0}/volunteer/timeClockEntry/get/";
            public const string DELETE_VOLUNTEER_TIME_CLOCK_ENTRY_REST = "{0}/volunteer/timeClockEntry/delete/";
            public const string DELETE_VOLUNTEER_TIME_CLOCK_ENTRIES_REST = "{0}/volunteers/timeClockEntries/delete/";

            public const string PUT_DONORS_REST = "{0}/donors/put/";
            public const string POST_DONORS_REST = "{0}/donors/post/";
            public const string GET_ALL_DONORS = "{0}/donors/get/";
            /// <summary>
            /// donorID here, and donationID below, are literal path text, not slots.
            /// </summary>
            public const string GET_DONOR_REST = "{0}/donors/donorID/get/";
            public const string DELETE_DONORS_REST = "{0}/donors/delete/";
            public const string PUT_DONATIONS_REST = "{0}/donors/donations/put/";
            public const string POST_DONATIONS_REST = "{0}/donors/donations/post/";
            public const string GET_ALL_DONATIONS_REST = "{0}/donors/donations/get/";
            public const string GET_DONOR_DONATION_REST = "{0}/donors/donation/donationID/get/";
            public const string GET_ALL_DONOR_DONATIONS_REST = "{0}/donors/donations/donorID/get/";
            public const string DELETE_DONATIONS_REST = "{0}/donors/donations/delete/";
            public const string GET_DONORS_DONATIONS_BY_DATERANGE_REST = "{0}/donors/donorsDonations/byDateRange/get/";



            /// <summary>
            /// These client templates use create, update and list as path words instead of the put,
            /// post and get used by most other groups.
            /// </summary>
            public const string GET_CLIENTS_REST = "{0}/client/list/";
            public const string GET_CLIENTS_SUMMARY_REST = "{0}/client/summary/get/";
            public const string GET_CLIENTS_BYNAME_REST = "{0}/client/byname/get/";
            public const string GET_CLIENTS_BYNICKNAME_REST = "{0}/client/bynickname/get/";
            public const string ADD_CLIENTS_REST = "{0}/client/create/";
            public const string DELETE_CLIENT_REST = "{0}/client/delete/";
            public const string UPDATE_CLIENTS_REST = "{0}/client/update/";


            public const string CLIENT_MESSAGES_ALL_GET_REST = "{0}/clientMessages/all/get/";
            public const string CLIENT_MESSAGES_GET_REST = "{0}/clientMessages/get/";
            public const string CLIENT_MESSAGES_SUMMARY_GET_REST = "{0}/clientMessagesSummary/get/";
            public const string CLIENT_MESSAGES_UNREAD_GET_REST = "{0}/clientMessages/all/unread/get/";
            public const string CLIENT_MESSAGES_UNREAD_COUNT_GET_REST = "{0}/clientMessages/unread/count/get/";
            public const string CLIENT_MESSAGES_PUT_REST = "{0}/clientMessages/put/";
            public const string CLIENT_MESSAGES_DELETE_REST = "{0}/clientMessages/delete/";
            public const string CLIENT_MESSAGES_UPDATE_REST = "{0}/clientMessages/update/";

            /// <summary>
            /// Ends in a file name rather than a slash, unlike the other templates.
            /// </summary>
            public const string POST_CLIENT_PROFILE_IMAGE = "{0}/UploadImage.php";

            public const string TRESPASSED_CLIENT_PUT_REST = "{0}/trespassedClient/put/";
            public const string TRESPASSED_CLIENT_GET_REST = "{0}/trespassedClient/get/";
            public const string TRESPASSED_CLIENT_ALL_GET_REST = "{0}/trespassedClientAll/get/";
            public const string TRESPASSED_CLIENT_POST_REST = "{0}/trespassedClient/post/";
            public const string TRESPASSED_CLIENT_DELETE_REST = "{0}/trespassedClient/delete/";

            public const string BANNED_CLIENT_PUT_REST = "{0}/bannedClient/put/";
            public const string BANNED_CLIENT_GET_REST = "{0}/bannedClient/get/";
            /// <summary>
            /// bannedClient is singular in the put, get and byclientid paths and bannedClients is
            /// plural in the all, post and delete paths. The text is sent as written, so the exact
            /// form matters.
            /// </summary>
            public const string BANNED_CLIENT_BYCLIENTID_GET_REST = "{0}/bannedClient/byclientid/get/";
            public const string BANNED_CLIENT_ALL_GET_REST = "{0}/bannedClients/all/get/";
            public const string BANNED_CLIENT_POST_REST = "{0}/bannedClients/post/";
            public const string BANNED_CLIENT_DELETE_REST = "{0}/bannedClients/delete/";

            public const string CLIENT_VERBAL_WARNINGS_PUT_REST = "{0}/clientVerbalWarnings/put/";
            public const string CLIENT_VERBAL_WARNINGS_GET_REST = "{0}/clientVerbalWarnings/get/";
            public const string CLIENT_VERBAL_WARNINGS_ALL_GET_REST = "{0}/clientVerbalWarnings/all/get/";
            public const string CLIENT_VERBAL_WARNINGS_POST_REST = "{0}/clientVerbalWarnings/post/";
            /// <summary>
            /// Singular clientVerbalWarning, while the other verbal-warning paths use the plural.
            /// </summary>
            public const string CLIENT_VERBAL_WARNING_DELETE_REST = "{0}/clientVerbalWarning/delete/";

            public const string ADD_ACTIVITY_LOGS_REST = "{0}/activitylogs/create/";
            public const string UPDATE_ACTIVITY_LOGS_REST = "{0}/activitylogs/update/";
            public const string GET_ACTIVITY_LOGS_REST = "{0}/activitylogs/list/";

            public const string GET_CHECK_INS_REST = "{0}/clientsCheckedIn/all/get/";
            public const string GET_CLIENT_CHECK_INS_BYDATES_REST = "{0}/clientCheckIns/byDates/get/";
            public const string GET_CLIENT_CHECK_INS_REST = "{0}/clientCheckIns/all/get/";
            public const string GET_CLIENT_CHECK_INS_COUNT_REST = "{0}/clientCheckIns/count/get/";
            public const string GET_CLIENT_CHECK_INS_COUNT_LESS_X_DAYS_REST = "{0}/clientCheckIns/lessThanXDays/count/get/";

            public const string GET_CLIENT_NOTES_REST = "{0}/clientNotes/get/";
            public const string CLIENT_NOTES_BY_DATE_RANGE_GET = "{0}/clientNotes/byDateRange/get/";
            public const string DELETE_ACTIVITY_LOG_REST = "{0}/activityLog/delete/";

            /// <summary>
            /// The path word, not the member prefix, names the route. For audit logs, states,
            /// ethnicities and donation types, ADD_ maps to /put/ and UPDATE_ maps to /post/.
            /// </summary>
            public const string GET_AUDIT_LOGS_BY_DATE_RANGE             = "{0}/auditLogs/byDateRange/get/";
            public const string ADD_AUDIT_LOGS                           = "{0}/auditLogs/put/";
            public const string UPDATE_AUDIT_LOGS                        = "{0}/auditLogs/post/";
            public const string DELETE_AUDIT_LOG                         = "{0}/auditLogs/delete/";

            public const string PUT_ACTIVTY_TYPE_EVENT_TYPE_RELS_REST = "{0}/activityTypeEventTypeRels/put/";
            public const string POST_ACTIVTY_TYPE_EVENT_TYPE_RELS_REST = "{0}/activityTypeEventTypeRels/post/";
            public const string GET_ACTIVTYTYPE_EVENTTYPE_RELS_REST = "{0}/activityTypeEventTypeRels/get/";
            public const string DELETE_ACTIVTYTYPE_EVENTTYPE_RELS_REST = "{0}/activityTypeEventTypeRels/delete/";
            public const string GET_EVENTTYPES_REST = "{0}/eventtypes/get/";
           
            /// <summary>
            /// Lower-case activitytypes here, while the other activity type paths use
            /// activityTypes.
            /// </summary>
            public const string GET_ACTIVTY_TYPES_REST = "{0}/activitytypes/get/";
            public const string GET_ACTIVTY_TYPES_IN_USE_REST = "{0}/activityTypes/inUse/get/";        
            public const string PUT_ACTIVTY_TYPES_REST = "{0}/activityTypes/put/";
            public const string POST_ACTIVTY_TYPES_REST = "{0}/activityTypes/post/";
            public const string DELETE_ACTIVTY_TYPES_REST = "{0}/activityTypes/delete/";

            public const string GET_CLIENTTYPES_REST = "{0}/clienttypes/get/";

            public const string GET_STATES_REST = "{0}/states/get/";
            public const string GET_STATES_IN_USE = "{0}/states/inUse/get/";
            public const string ADD_STATES_REST = "{0}/states/put/";
            public const string UPDATE_STATES_REST = "{0}/states/post/";
            public const string DELETE_STATES_REST = "{0}/states/delete/";

            public const string GET_ETHNICITIES = "{0}/ethnicities/get/";
            public const string GET_ETHNICITIES_IN_USE = "{0}/ethnicities/inUse/get/";
            public const string ADD_ETHNICITIES_REST = "{0}/ethnicities/put/";
            public const string UPDATE_ETHNICITIES_REST = "{0}/ethnicities/post/";
            public const string DELETE_ETHNICITIES_REST = "{0}/ethnicities/delete/";

            public const string GET_ALL_DONATION_TYPES_REST = "{0}/donationTypes/get/";
            public const string ADD_DONATION_TYPES_REST = "{0}/donationTypes/put/";
            public const string UPDATE_DONATION_TYPES_REST = "{0}/donationTypes/post/";
            public const string DELETE_DONATION_TYPES_REST = "{0}/donationTypes/delete/";

            public const string GET_SYSTEM_DATA_FROM_SYSTEM_MODEL = "{0}/system/get/";
            public const string UPDATE_SYSTEM_MODEL = "{0}/system/update/";
        }

        /// <summary>
        /// Lower-camel-case values; being plain strings, a typo still compiles.
        /// </summary>
        public class ControlNames
        {
            public const string TB_MINI_SEARCH_UNREAD_MESSAGES = "tbMiniSearchUnreadMessages";
            public const string TB_MINI_SEARCH_VERBAL_WARNINGS = "tbMiniSearchVerbalWarnings";
            public const string TB_MINI_SEARCH_TRESPASSED = "tbMiniSearchTrespassed";
            public const string TB_MINI_SEARCH_BANNED = "tbMiniSearchBanned";
            public const string TB_MINI_SEARCH_CHECKED_IN = "tbMiniSearchCheckedIn";
        }

        public class DonationTypes
        {
            /// <summary>
            /// Same text as SearchCategory.GENERAL, but a separate constant.
            /// </summary>
            public const string GENERAL = "General";
        }
        /// <summary>
        /// A struct with only const members. Consts are static, so the struct has no instance
        /// fields and new ClientStatus() carries no data. VERBAL_WARNING is singular, while
        /// ReportNames.VERBAL_WARNINGS is plural.
        /// </summary>
        public struct ClientStatus
        {
            public const string BANNED = "Banned";
            public const string IN_GOOD_STANDING = "In Good Standing";
            public const string IS_DECEASED = "Is Deceased";
            public const string IS_DELETED = "Is Deleted";
            public const string IS_INACTIVE = "Is Inactive";
            public const string TRESPASSED = "Trespassed";
            public const string VERBAL_WARNING = "Verbal Warning";
        }
    }
}

using System;

namespace WelnoVo.Common
{
    /// <summary>
    ///     Holds Enumerations for the application
    /// </summary>
    namespace Enums
    {
        /// <summary>
        /// Values for Activity Types Codes to be used for showing changes in Client Details (Activity Logs)
        /// </summary>
        [Flags]
        public enum ActivityTypes
        {
            /// <summary>
            /// Client has been updated
            /// </summary>
            CLIENT_UPDATED = 1,

            UPDATE_ADDRESS = 2,

            UPDATE_ORIENTATION = 3,

            UPDATE_REENTRY = 4,

            UPDATE_IS_ON_DISABILITY = 5,

            UPDATE_IS_VETERAN = 6,

            UPDATE_USING_CHURCH_MAILING = 7,

            UPDATE_HAS_HOUSING = 8,

            UPDATE_HAS_EMPLOYMENT = 9,

            UPDATE_IS_IN_REHAB = 10,

            UPDATE_CURRENTLY_INCARCERATED = 11,

            UPDATE_NEEDS_TRANSPORTATION = 12,

            UPDATE_VERBAL_WARNING_COUNT = 13,

            UPDATE_Trespass_START_DATE = 14,

            UPDATE_Trespass_END_DATE = 15,

            UPDATE_IS_BANNED = 16,

            UPDATE_DELETED = 17,

            UPDATE_CREATE_DATE = 18,

            EDIT_LOG = 19,

            DELETE_LOG = 20,

            ADD_NOTE = 21,

            EDIT_NOTE = 22,

            DELETE_NOTE = 23,

            ADD_CLIENT = 24,

            EDIT_CLIENT = 25,

            DELETE_CLIENT = 26,

            UPDATE_GENERAL = 27,

            CLIENT_IMPORTED = 40
        }

        /// <summary>
        /// The "age range" used to partition the dataset for reporting to grant auditors
        /// </summary>
        [Flags]
        public enum AgeRanges
        {
            AGE_RANGE_1 = 1,

            AGE_RANGE_2 = 2,

            AGE_RANGE_3 = 3,

            AGE_RANGE_4 = 4
        }

        /// <summary>
        ///     Clients types within the system
        /// </summary>
        [Flags]
        public enum ClientTypes
        {
            DAY_SHELTER = 1,

            VOLUNTEER = 2,

            USER = 3,

            FOOD_BANK = 4
        }

        public enum ClientCloudMode
        {
            DOWNLOAD,

            UPLOAD
        }

        /// <summary>
        /// Error codes for the SystemDatabaseController.
        /// </summary>
        [Flags]
        public enum CloudDBErrorCodes
        {
            CONNECTION_FAILED,

            INVALID_LOGIN,

            ADD_NEW_RECORD_FAILED,

            DELETE_RECORD_FAILED,

            NO_RECORDS_FOUND,

            UPDATE_RECORD_FAILED
        }

        [Flags]
        public enum DemographicsControls
        {
            EMPTY,

            ETHNICITIES
        }

        [Flags]
        public enum DiagnosticCategories
        {
            ERROR,

            WARNING,

            INFORMATION
        }

        [Flags]
        public enum EventTypes
        {
            /// <summary>
            ///     System related event.
            /// </summary>
            SYSTEM = 1,

            /// <summary>
            ///     Service related event.
            /// </summary>
            SERVICE = 2,

            /// <summary>
            ///     Action related event.
            /// </summary>
            ACTION = 3,

            /// <summary>
            ///     General, non-specific event.
            /// </summary>
            GENERAL = 4,

            CHECK_IN = 5,

            NOTE = 6
        }

        /// <summary>
        /// Gender Identities for Clients to be used for GrantReporting
        /// </summary>
        public enum GenderID
        {
            OTHER,
            MALE,
            FEMALE
        }

        [Flags]
        public enum GeographyControls
        {
            EMPTY,

            STATES
        }

        /// <summary>
        /// For SCL Priority messages
        /// </summary>
        [Flags]
        public enum MessagePriority
        {
            NONE,
            LOW,
            MODERATE,
            HIGH
        }

        /// <summary>
        /// Tabs available to be selected when an administrator adds/edits clients to/in the system
        /// </summary>
        [Flags]
        public enum PartnerTabItem
        {
            /// <summary>
            /// No tab selected
            /// </summary>
            NONE,
            /// <summary>
            /// "General" tab
            /// </summary>
            GENERAL,
            /// <summary>
            /// "Contact Info" tab
            /// </summary>
            CONTACT_INFO,
            /// <summary>
            /// "Details" tab
            /// </summary>
            DETAILS,
            /// <summary>
            /// "Family" tab
            /// </summary>
            FAMILY,
            /// <summary>
            /// "Messages" tab
            /// </summary>
            MESSAGES,
            /// <summary>
            /// "Notes" tab
            /// </summary>
            NOTES,
            /// <summary>
            /// "Check-In History" tab
            /// </summary>
            CHECK_INS,
            /// <summary>
            /// "Verbal Warnings" tab
            /// </summary>
            VERBAL_WARNINGS,
            /// <summary>
            /// "Trespasses" tab
            /// </summary>
            TRESPASSES,
            /// <summary>
            /// "Bans" tab
            /// </summary>
            BANNED
        }

        [Flags]
        public enum ReportType
        {
            NONE = -1,

            CLIENTS,

            CHECK_INS,

            VERBAL_WARNINGS,

            TRESPASSED,

            BANNED,

            VOLUNTEER,

            VOLUNTEER_TIME_CLOCK_ENTRIES,

            /// <summary>
            /// Client Notes Grid
            /// </summary>
            CLIENT_NOTES,

            /// <summary>
            /// Donations List
            /// </summary>
            DONATIONS
        }

        /// <summary>
        ///     Describes a given result.
        /// </summary>
        public enum ResultStatus
        {
            NO_CHANGE,

            ADDED,

            UPDATED,

            DELETED,

            SUCCESS,

            ERROR
        }

        /// <summary>
        /// Service Types/Codes for the WelnoVo Client/Partner Scheduling App for Volunteers
        /// </summary>
        [Flags]
        public enum ServiceTypes
        {
            BENEFITS_IN_ACTION = 1,

            DENTAL_AT_YOUR_DOOR = 2,

            MENTAL_HEALTH_CLINIC = 3,

            MEDICAL_CLINIC = 4,

            FOOD_BANK = 5,

            CLOTHES_CLOSET = 6,

            SHOWERS = 7,

            CHURCH_AS_MAILING = 8,

            LEGAL = 9
        }

        [Flags]
        public enum SystemSettingsControls
        {
            EMPTY,

            APPLICATION_SETTINGS,

            CLIENT_TYPES,

            DONATION_TYPES,

            DEMOGRAPHICS,

            GEOGRAPHY
        }

        /// <summary>
        /// View options for the SCL core application
        /// </summary>
        [Flags]
        public enum Views
        {
            /// <summary>
            /// login user control
            /// </summary>
            LOGIN,
            /// <summary>
            /// main page user control
            /// </summary>
            MAIN,
            /// <summary>
            /// clients page user control
            /// </summary>
            ADDEDITCLIENT,
            /// <summary>
            /// activity log page user control
            /// </summary>
            ACTIVITY_LOG_POPUP,
            MESSAGEBOX_OK,
            MESSAGEBOX_YESNO,
            LOADING_CLIENTS_POPUP,
            LOADING_TYPES_POPUP,
            PRODUCT_REGISTRATION,
            CLIENT_DATA_COMPARE_VIEW,
            MESSAGE_NO_BUTTONS,
            REPORTS,
            APPLICATION_ERROR_LOGS,
            MANAGE_USERS,
            CLIENT_IMPORT,
            ADD_EDIT_TRESPASSED,
            CLIENT_MESSAGE,
            VERBAL_WARNING,
            ADD_EDIT_CHECK_IN,
            ADD_EDIT_NOTE,
            ADD_EDIT_BANNED,
            SYSTEM_SETTINGS,
            VOLUNTEERS,
            VOLUNTEER,
            UPDATE_VOLUNTEER_PASSWORD,
            ADD_EDIT_USER,
            ADD_EDIT_TIME_CLOCK_ENTRY,
            DONORS,
            DONOR,
            DONATION,
            CLIENT_ADMIN,
            ACTIVITY_TYPE,
            DONATION_TYPE,
            ETHNICITY,
            STATE,
            AUDIT_LOGS,
            CLIENT_MESSAGES
        }
    }
}

/*
 * Records one audited change: the system, session and user behind it, a description with before
 * and after text, and when it was created. SortOrderAdvanced places every property from position 1
 * to 11. The user's name is stored directly, unlike ActivityLogModel, which looks the name up by
 * ID. Two read-only properties derive display text, and the copy constructor defers to BaseModel.
 */
using WelnoVo.Common.CustomAttributes;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WelnoVo.Model
{
    [Serializable]
    public class AuditLogModel : BaseModel<AuditLogModel>, INotifyPropertyChanged
    {
        //===================================[ FIELDS ]===================================

        /*NONE*/

        //===================================[ PROPERTIES ]===================================
        #region Properties

        [SortOrderAdvanced(typeof(AuditLogModel), 1)]
        [PropertyDisplayName("ID")]
        public string AuditLogID { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 2)]
        [PropertyDisplayName("System Version")]
        public string SystemVersion { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 3)]
        [PropertyDisplayName("System ID")]
        public Guid SystemID { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 4)]
        [PropertyDisplayName("Session ID")]
        public int SessionID { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 5)]
        [PropertyDisplayName("User ID")]
        public int UserID { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 6)]
        [PropertyDisplayName("User's Name")]
        public string UserFullName { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 7)]
        [PropertyDisplayName("Description")]
        public string Description { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 8)]
        [PropertyDisplayName("Before")]
        public string DescriptionBefore { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 9)]
        [PropertyDisplayName("After")]
        public string DescriptionAfter { get; set; }

        [SortOrderAdvanced(typeof(AuditLogModel), 10)]
        [PropertyDisplayName("Create Date")]
        public DateTime CreateDate { get; set; }


        /// <summary>
        /// Derived from CreateDate on every read and kept out of column headers. It still has sort
        /// position 11 after CreateDate.
        /// </summary>
        [ColumnHeaderIgnore]
        [SortOrderAdvanced(typeof(AuditLogModel), 11)]
        [PropertyDisplayName("Create Date Formatted")]
        public string CreateDateFormatted => CreateDate.ToString("dddd, MMMM dd, yyyy hh:mm tt");

        [XmlIgnore]
        public string FullUserIdentifier
        {
            get
            {
                // Joins the ID and name with one space. A null name formats as empty, so UserID 12
                // with no name gives "12 " with a trailing space.
                return string.Format("{0} {1}", this.UserID, this.UserFullName);
            }
        }

        #endregion // Properties
        //===================================[ CONSTRUCTORS ]===================================

        public AuditLogModel()
        {
        }

        /// <summary>
        /// Copying is done entirely by the BaseModel copy constructor.
        /// </summary>
        public AuditLogModel(AuditLogModel theAuditLog) : base(theAuditLog)
        {
        }

        //===================================[ METHODS ]===================================
    }
}

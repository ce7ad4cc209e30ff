/*
 * Banned-client record linking a client ID to a ban date, reason and optional re-orientation date,
 * plus an image path and creation date; properties carry a display label and sort number.
 */
using System;
using System.Xml.Serialization;

using WelnoVo.Common.CustomAttributes;

namespace WelnoVo.Common.Interfaces.Models
{
    /// <summary>
    /// Having no access modifier, the interface is internal and visible only inside its own
    /// assembly.
    /// </summary>
    interface IBannedClientRelModel
    {
        #region Properties               

        #region BannedClientRelID

        [PropertyDisplayName("ID")]
        [SortOrder(1)]
        int BannedClientRelID { get; set; }

        #endregion

        #region ClientID

        [PropertyDisplayName("Client ID")]
        [SortOrder(2)]
        int ClientID { get; set; }

        #endregion     

        #region BannedDate       

        [PropertyDisplayName("Banned Date")]
        [SortOrder(3)]
        DateTime BannedDate { get; set; }

        #endregion

        #region Reason

        [PropertyDisplayName("Banned Reason")]
        [SortOrder(4)]
        string Reason { get; set; }

        #endregion

        #region ReOrientationDate

        /// <summary>
        /// Nullable, so a ban can exist without a re-orientation date.
        /// </summary>
        [PropertyDisplayName("Banned Re-Orientation Date")]
        [SortOrder(5)]
        DateTime? ReOrientationDate { get; set; }

        #endregion

        #region ImagePath

        /// <summary>
        /// XmlIgnore keeps ImagePath out of XmlSerializer output, and it has no SortOrder, which is
        /// why the numbers skip from 5 to 7.
        /// </summary>
        [XmlIgnore]
        [PropInfoIgnore]
        string ImagePath { get; set; }

        #endregion

        #region CreateDate

        [PropertyDisplayName("System Create Date")]
        [SortOrder(7)]
        DateTime CreateDate { get; set; }

        #endregion     
        
        #endregion

        #region ToString

        /// <summary>
        /// Every object already has ToString, so implementers satisfy this through object's version
        /// or their own override.
        /// </summary>
        string ToString();

        #endregion
    }
}

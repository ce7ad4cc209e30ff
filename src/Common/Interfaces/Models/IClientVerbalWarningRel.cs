/*
 * Describes a verbal warning given to a client: its IDs, date, reason, optional close date and
 * creation date.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    interface IClientVerbalWarningRel
    {
        #region Properties

        int ClientVerbalWarningRelID { get; set; }

        int ClientID { get; set; }

        DateTime VerbalWarningDate { get; set; }

        string Reason { get; set; }

        DateTime? CloseDate { get; set; }

        DateTime CreateDate { get; set; }

        #endregion
    }
}

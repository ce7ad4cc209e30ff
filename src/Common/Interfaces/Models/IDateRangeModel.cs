/*
 * From and to dates, each paired with a get-only validity flag that the implementing type works
 * out and callers can only read.
 */
using System;

namespace WelnoVo.Common.Interfaces.Models
{
    public interface IDateRangeModel
    {
        #region Properties

        #region FromDate

        DateTime FromDate { get; set; }

        #endregion

        #region FromDateIsValid

        bool FromDateIsValid { get; }

        #endregion

        #region ToDate

        DateTime ToDate { get; set; }

        #endregion

        #region ToDateIsValid

        bool ToDateIsValid { get; }

        #endregion

        #endregion
    }

}

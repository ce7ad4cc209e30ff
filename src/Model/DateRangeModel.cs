/*
 * Holds an optional date range where DateTime.MinValue, the default, marks an unset end.
 */
using WelnoVo.Common.Interfaces.Models;
using System;

namespace WelnoVo.Model {

    public class DateRangeModel : IDateRangeModel {

        public DateTime FromDate { get; set; }
        /// <summary>
        /// True for any date after DateTime.MinValue.
        /// </summary>
        public bool FromDateIsValid {
            get {
                return FromDate > DateTime.MinValue;
            }
        }
        public DateTime ToDate { get; set; }
        public bool ToDateIsValid {
            get {
                return ToDate > DateTime.MinValue;
            }
        }
    }
}

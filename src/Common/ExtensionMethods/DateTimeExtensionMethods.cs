using System;
using System.Globalization;

namespace WelnoVo.Common.ExtensionMethods {
    public static class DateTimeExtensionMethods {
        /// <summary>
        ///     True when the date lies between the two dates, both included; a missing bound is open
        /// </summary>
        public static bool IsWithinDateRange(this DateTime theDate, DateTime? theFromDate, DateTime? theToDate) {
            return (!theFromDate.HasValue || theDate >= theFromDate.Value) && (!theToDate.HasValue || theDate <= theToDate.Value);
        }

        public static bool IsWithinDateRange(this DateTime? theDate, DateTime? theFromDate, DateTime? theToDate) {
            return theDate.HasValue && theDate.Value.IsWithinDateRange(theFromDate, theToDate);
        }

        /// <summary>
        ///     The same date at the given time of day
        /// </summary>
        public static DateTime GetDateWithTimeOfDay(this DateTime theDate, int hour = 0, int minute = 0, int second = 0, int millisecond = 0) {
            return new DateTime(theDate.Year, theDate.Month, theDate.Day, hour, minute, second, millisecond);
        }

        /// <summary>
        ///     The age in years put into the format ({0}: the age, {1}: the senior text from the senior age on);
        ///     a birthdate in the future gives the future date text, none gives ""
        /// </summary>
        public static string GetAgeDisplayFormatted(this DateTime? theBirthdate, string displayFormat, string seniorText = "", string futureDateText = "") {
            if (!theBirthdate.HasValue || theBirthdate.Value == DateTime.MinValue) {
                return string.Empty;
            }

            var theToday = DateTime.Today;
            if (theBirthdate.Value.Date > theToday) {
                return futureDateText;
            }

            var theAge = theToday.Year - theBirthdate.Value.Year;
            if (theBirthdate.Value.Date > theToday.AddYears(-theAge)) {
                theAge--;
            }

            return string.Format(displayFormat, theAge, theAge >= Constants.SENIOR_AGE ? seniorText : string.Empty);
        }

        /// <summary>
        ///     1 gives "January", 12 "December"
        /// </summary>
        public static string GetMonthName(this int theMonth) {
            return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(theMonth);
        }
    }
}

namespace WelnoVo.Common.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Singleton that converts English month names into date bounds.
    /// </summary>
    public class TimeClockService
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "january" is rejected.
        /// </summary>
        private Dictionary<string, int> myMonthValueDict = new Dictionary<string, int>()
        {
            { "January", 1 },
            { "February", 2 },
            { "March", 3 },
            { "April", 4 },
            { "May", 5 },
            { "June", 6 },
            { "July", 7 },
            { "August", 8 },
            { "September", 9 },
            { "October", 10 },
            { "November", 11 },
            { "December", 12 },
        };
        private static Lazy<TimeClockService> myLazy = new Lazy<TimeClockService>(() => { return new TimeClockService(); });

        public static TimeClockService Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        public List<string> Months
        {
            get
            {
                // Returns a new list on each read. The order matches the dictionary, so index + 1
                // is the month number.
                return new List<string>() { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            }
        }

        public List<string> Years
        {
            get
            {
                return GetYears();
            }
        }

        /// <summary>
        /// Gets the applicable years for this 'app`.
        /// </summary>
        /// <returns>The applicable years.</returns>
        private List<string> GetYears()
        {
            List<string> output = new List<string>();
            // int.Parse throws if the constant is not numeric. If the start year is later than the
            // current local year, the list is empty.
            int customStartYear = int.Parse(Constants.Calendar.YEAR_2018);
            int thisYear = DateTime.Now.Year;

            for (int i = customStartYear; i <= thisYear; i++)
            {
                output.Add(i.ToString());
            }

            return output;
        }

        /// <summary>
        /// Gets the start of the given month.
        /// </summary>
        /// <param name="theMonth">The given month.</param>
        /// <param name="theYear">The give year.</param>
        /// <returns>The first of the given month.</returns>
        public DateTime GetFirstOfMonth(string theMonth, int theYear)
        {
            int monthValue = GetMonthValue(theMonth);
            // Throws ArgumentOutOfRangeException for years outside 1 to 9999.
            return new DateTime(theYear, monthValue, 1);
        }

        /// <summary>
        /// Gets the end of the given month.
        /// </summary>
        /// <param name="theMonth">The given month.</param>
        /// <param name="theYear">The give year.</param>
        /// <returns>The last of the given month.</returns>
        public DateTime GetLastOfMonth(string theMonth, int theYear)
        {
            int monthValue = GetMonthValue(theMonth);
            // DaysInMonth accounts for leap years, so February 2024 ends on the 29th. The result
            // is midnight at the start of that day.
            return new DateTime(theYear, monthValue, DateTime.DaysInMonth(theYear, monthValue));
        }

        /// <summary>
        /// Gets the month value of the given month string.
        /// </summary>
        /// <param name="theMonth">The given month string.</param>
        /// <returns>The month value of the given month string.</returns>
        private int GetMonthValue(string theMonth)
        {
            int output;

            // TryGetValue throws ArgumentNullException for a null month.
            if (!myMonthValueDict.TryGetValue(theMonth, out output))
            {
                throw new ArgumentException(theMonth + " is an invalid month");
            }

            return output;
        }
    }
}

/*
 * An attribute holding a DisplayName string that only its constructor sets.
 */
using System;

namespace WelnoVo.Common.CustomAttributes {
    public class TimeClockEntryReportColumnHeader : Attribute {
        public string DisplayName { get; private set; }

        public TimeClockEntryReportColumnHeader(string theDisplayName) {
            DisplayName = theDisplayName;
        }
    }
}

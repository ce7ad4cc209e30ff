using System;
using System.Linq;
using System.Text.RegularExpressions;
using WelnoVo.Common.Enums;

namespace WelnoVo.Common.ExtensionMethods {
    public static class StringExtensionMethods {
        /// <summary>
        ///     True when the text holds digits only; an empty text is allowed, so that a field can be cleared
        /// </summary>
        public static bool IsNumericOnly(this string theText) {
            return string.IsNullOrEmpty(theText) || theText.All(char.IsDigit);
        }

        /// <summary>
        ///     True when the text holds letters and digits only
        /// </summary>
        public static bool IsAlphaNumericOnly(this string theText) {
            return string.IsNullOrEmpty(theText) || theText.All(char.IsLetterOrDigit);
        }

        /// <summary>
        ///     Each word starts with a capital letter, e.g. "new mexico" gives "New Mexico"
        /// </summary>
        public static string FormatStartUpperCase(this string theText) {
            if (string.IsNullOrEmpty(theText)) {
                return theText;
            }

            return string.Join(" ", theText.Split(' ').Select(x => x.Length == 0 ? x : char.ToUpper(x[0]) + x.Substring(1)));
        }

        /// <summary>
        ///     The ID of the activity type with this description; 0 when there is none
        /// </summary>
        public static int GetActivityTypeID(this string theDescription) {
            return App.ActivityTypes.FirstOrDefault(x => string.Equals(x.Description, theDescription))?.ActivityTypeID ?? 0;
        }

        /// <summary>
        ///     The message priority with this name, as a number
        /// </summary>
        public static int GetMessagePriorityFromString(this string thePriority) {
            return Enum.TryParse(thePriority, true, out MessagePriority thePriorityValue) ? (int)thePriorityValue : (int)MessagePriority.NONE;
        }

        /// <summary>
        ///     The donor ID of a donor's reverse full identifier, "First Last (ID)"
        /// </summary>
        public static int GetDonorIDFromFullIdentifierReverse(this string theFullIdentifier) {
            var theMatch = Regex.Match(theFullIdentifier ?? string.Empty, @"\((\d+)\)\s*$");
            return theMatch.Success ? int.Parse(theMatch.Groups[1].Value) : 0;
        }

        /// <summary>
        ///     The donation type ID of a donation type's full description with ID, "ID Description: SubDescription"
        /// </summary>
        public static int GetDonationTypeIDFromFullDescription(this string theFullDescription) {
            int.TryParse((theFullDescription ?? string.Empty).Split(' ')[0], out var theDonationTypeID);
            return theDonationTypeID;
        }

        public static string GetDonationDescriptionFromFullDescription(this string theFullDescription) {
            var theText = theFullDescription ?? string.Empty;
            var theStart = theText.IndexOf(' ') + 1;
            var theEnd = theText.IndexOf(": ", theStart, StringComparison.Ordinal);
            return theEnd < 0 ? theText.Substring(theStart) : theText.Substring(theStart, theEnd - theStart);
        }

        public static string GetDonationSubDescriptionFromFullDescription(this string theFullDescription) {
            var theText = theFullDescription ?? string.Empty;
            var theStart = theText.IndexOf(": ", StringComparison.Ordinal);
            return theStart < 0 ? string.Empty : theText.Substring(theStart + 2);
        }
    }
}

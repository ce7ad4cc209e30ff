/*
 * Extension helpers for models: a reflective property copy, donation type lookups in
 * App.DonationTypes, and conversions from an int to the report and settings enums and to a
 * report's display name. The donation lookups prefer the matching type's text, then fall back to
 * the donation's own, then to an empty string.
 */
using System.Linq;
using WelnoVo.Common.Enums;
using WelnoVo.Model;

namespace WelnoVo.Common.ExtensionMethods {
    public static class ModelExtensionMethods {
        /// <summary>
        ///     Copies each property that can be read and written from the source
        /// </summary>
        public static void CopyFrom<T>(this T theTarget, T theSource) {
            // Skips indexers, whose GetValue would need index arguments, and properties that can't
            // be both read and written. The copy is shallow: reference-typed values end up shared
            // by source and target.
            foreach (var prop in typeof(T).GetProperties().Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0)) {
                prop.SetValue(theTarget, prop.GetValue(theSource));
            }
        }

        /// <summary>
        ///     The description of the donation's type, or the donation's own when the type is not known
        /// </summary>
        public static string GetDonationTypeDescription(this DonationModel theDonation) {
            // When the donation's type ID is found in App.DonationTypes, that type's Description
            // wins even if the donation has its own. With no match, the donation's Description is
            // used, or "" when that is null.
            return App.DonationTypes.FirstOrDefault(x => x.DonationTypeID == theDonation.DonationTypeID)?.Description ?? theDonation.Description ?? string.Empty;
        }

        public static string GetDonationTypeSubDescription(this DonationModel theDonation) {
            return App.DonationTypes.FirstOrDefault(x => x.DonationTypeID == theDonation.DonationTypeID)?.SubDescription ?? theDonation.SubDescription ?? string.Empty;
        }

        public static ReportType GetReportEnum(this int theValue) {
            // A plain cast, so an int with no matching enum member still converts without error.
            return (ReportType)theValue;
        }

        public static SystemSettingsControls GetSystemSettingsControlEnum(this int theValue) {
            return (SystemSettingsControls)theValue;
        }

        /// <summary>
        ///     The report's name as the report tabs show it
        /// </summary>
        public static string GetReportName(this int theValue) {
            switch ((ReportType)theValue) {
                case ReportType.CLIENTS: return Constants.ReportNames.CLIENTS;
                case ReportType.CHECK_INS: return Constants.ReportNames.CHECK_INS;
                case ReportType.VERBAL_WARNINGS: return Constants.ReportNames.VERBAL_WARNINGS;
                case ReportType.TRESPASSED: return Constants.ReportNames.TRESPASSED;
                case ReportType.BANNED: return Constants.ReportNames.BANNED;
                case ReportType.VOLUNTEER: return Constants.ReportNames.VOLUNTEERS;
                case ReportType.VOLUNTEER_TIME_CLOCK_ENTRIES: return Constants.ReportNames.VOLUNTEERS_TIME_CLOCK_ENTRIES;
                case ReportType.CLIENT_NOTES: return Constants.ReportNames.CLIENT_NOTES;
                case ReportType.DONATIONS: return Constants.ReportNames.DONATIONS;
                default: return string.Empty;
            }
        }
    }
}

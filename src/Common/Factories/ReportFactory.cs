/*
 * Lazily created singleton that hands out, per report type, a new tab control and a new report
 * object typed by the model the report lists. Clients, verbal warnings, trespassed, banned and
 * donations use the generic Reports<T>. Check-ins, volunteers, time clock entries and client notes
 * have their own report classes.
 */
using System;
using WelnoVo.Common.Controls;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.Reports;
using WelnoVo.Common.Reports;
using WelnoVo.Model;

namespace WelnoVo.Common.Factories
{
    /// <summary>
    ///     Creates the report tabs' controls and the writers of their spreadsheets
    /// </summary>
    public class ReportFactory
    {
        private static readonly Lazy<ReportFactory> myInstance = new Lazy<ReportFactory>(() => new ReportFactory());
        public static ReportFactory Instance => myInstance.Value;

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private ReportFactory() { }

        /// <summary>
        ///     A new control for the report's tab; none for NONE
        /// </summary>
        public BaseReportControl GetReportControl(ReportType theReportType)
        {
            // Each case creates a new control, so tabs never share one; any value without a case
            // returns null.
            switch (theReportType)
            {
                case ReportType.CLIENTS: return new ReportClientsControl();
                case ReportType.CHECK_INS: return new ReportCheckInsControl();
                case ReportType.VERBAL_WARNINGS: return new ReportVerbalWarningsControl();
                case ReportType.TRESPASSED: return new ReportTrespassedControl();
                case ReportType.BANNED: return new ReportBannedControl();
                case ReportType.VOLUNTEER: return new ReportVolunteersControl();
                case ReportType.VOLUNTEER_TIME_CLOCK_ENTRIES: return new ReportVolunteersTimeClockEntriesControl();
                case ReportType.CLIENT_NOTES: return new ReportClientNotesControl();
                case ReportType.DONATIONS: return new ReportDonationsControl();
                default: return null;
            }
        }

        /// <summary>
        /// Each Get method returns a fresh instance, so state held by one report object does not
        /// carry over to the next caller.
        /// </summary>
        public IBaseReport<ClientModelExtended> GetClientsReport() => new Reports<ClientModelExtended>();

        public IBaseReport<ClientCheckedInModel> GetCheckInsReport() => new CheckInsReport();

        public IBaseReport<ClientVerbalWarningRelModel> GetVerbalWarningsReport() => new Reports<ClientVerbalWarningRelModel>();

        public IBaseReport<TrespassedClientRelModel> GetTrespassedReport() => new Reports<TrespassedClientRelModel>();

        public IBaseReport<BannedClientRelModel> GetBannedReport() => new Reports<BannedClientRelModel>();

        public IBaseReport<VolunteerModel> GetVolunteersReport() => new VolunteerReport();

        public IBaseReport<VolunteerTimeClockModel> GetVolunteerTimeClockEntriesReport() => new VolunteerTimeClockEntryReport();

        public IBaseReport<ClientNoteModel> GetClientNotesReport() => new ClientNotesReport();

        public IBaseReport<DonorDonationModel> GetDonationsReport() => new Reports<DonorDonationModel>();
    }
}

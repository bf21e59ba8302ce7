/*
 * Declares a class holding ten string header values; because each property is private, only code
 * inside this class can read or set them.
 */
namespace SYTAREX.UI.Application.Reports.EventReport
{
    public class ReportHeaders
    {
        /// <summary>
        /// Each header is an auto-property that stays null until assigned.
        /// </summary>
        private string Header1 { get; set; }
        private string Header2 { get; set; }
        private string Header3 { get; set; }
        private string Header4 { get; set; }
        private string Header5 { get; set; }
        private string Header6 { get; set; }
        private string Header7 { get; set; }
        private string Header8 { get; set; }
        private string Header9 { get; set; }
        private string Header10 { get; set; }

    }
}

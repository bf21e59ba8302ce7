using SYTAREX.Resources;
using Xunit;

namespace SYTAREX.Common.Tests
{
    public class DictionaryTests
    {
        [Fact]
        public void DesignerPropertiesReadTheirStringsUnderEitherName()
        {
            Assert.Equal("Closed", IccDictionary.IOConnectionDef_DO_Closed);
            Assert.Equal("Estado", SytarexDictionary.WDTicketDef_Status);
            // Callers read the IccDictionary half through the SYTAREX name.
            Assert.Equal("VAI_{0}", SytarexDictionary.IOConnectionDef_VirtualAIAutoNameStart);
            // SYTAREX_ names of keys the dictionary holds under their ICC name.
            Assert.Equal("License key", SytarexDictionary.SYTAREX_Service_License_LicenseKey);
            Assert.Equal("The value must be between 1 and 8000.", string.Format(IccDictionary.Messages_ErrorRange, 1, 8000));
        }

        [Fact]
        public void LookupsByBuiltKeySeeTheWholeDictionary()
        {
            // SmsBL and Unit.Translate build keys and ask SytarexDictionary's ResourceManager.
            Assert.Equal("If equipment with PB is PH-SIM-Blocked", SytarexDictionary.ResourceManager.GetString("SMS_CME_ERROR_10"));
            Assert.Equal("unknown message", SytarexDictionary.ResourceManager.GetString("WDMessage_UnknownMessage"));
            // An id-built name with no documented text stays absent, so the stored name is kept.
            Assert.Null(IccDictionary.ResourceManager.GetString("Unit_Abbr_52"));
        }
    }
}

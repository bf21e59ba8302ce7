/*
 * Checks two WD.Model helpers. EntityUtilities.GetEntityTypeTranslation should take entity type
 * names from the resource file. Common.GetDateTime should turn a UTC time into compact digit-only
 * text and parse that text back to the same value.
 */
using System;
using WD.Model;
using Xunit;

namespace WD.Model.Tests
{
    public class ModelTests
    {
        [Fact]
        public void EntityTypeNamesComeFromTheResourceFile()
        {
            Assert.Equal("Digital Input", EntityUtilities.GetEntityTypeTranslation(IccEntityTypes.DigitalInput));
            Assert.Equal(AppResources.SensorAI, EntityUtilities.GetEntityTypeTranslation(IccEntityTypes.SensorDI));
            Assert.Equal("121", EntityUtilities.GetEntityTypeTranslation(IccEntityTypes.WDRequest));
        }

        [Fact]
        public void CompactDateTextRoundTripsAndRejectsOldOrBadValues()
        {
            var when = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            string text = Common.GetDateTime(when, true);

            Assert.Equal("20240506070809", text);
            Assert.Equal(when, Common.GetDateTime(text, true));
            // A time old enough gives string.Empty instead of text. Text in another layout, here
            // with dashes, parses to null.
            Assert.Equal(string.Empty, Common.GetDateTime(new DateTime(2009, 1, 1), true));
            Assert.Null(Common.GetDateTime("2024-05-06", true));
        }
    }
}

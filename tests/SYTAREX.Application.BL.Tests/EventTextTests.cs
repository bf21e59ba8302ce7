/*
 * Creates event logs through the business-layer methods and checks the text that
 * EventLogBL.GetEventText renders from an event type's template, both as plain text and as markup.
 * Templates use $name$ placeholders, filled from the event's data, its element info and its user,
 * and [\n] for a line break. The shared user's login contains angle brackets, which shows that the
 * markup form escapes them. The last test installs its own static unit cache and clears it in a
 * finally block.
 */
using System.Collections.Generic;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class EventTextTests
    {
        /// <summary>
        /// The login contains angle brackets so the markup escaping shows; the first and last names
        /// appear after the login in parentheses.
        /// </summary>
        private static readonly User user = new User { Id = 5, Login = "op<1>", FirstName = "Ann", LastName = "Lee" };

        /// <summary>
        /// Sets IccId to the code's numeric value, Name to its enum name and Text to the template.
        /// Alarm decides whether the markup colours the whole message.
        /// </summary>
        private static EventType Type(EventTypeBL.EventCode code, string text, bool alarm = false)
        {
            return new EventType { IccId = (int)code, Name = code.ToString(), Text = text, Alarm = alarm };
        }

        [Fact]
        public void ALoginEventNamesTheUserAndEscapesTheNameInMarkup()
        {
            // The event as the program writes it when a user logs in.
            EventLog login = UserBL.LogEvent_UserLogin(user);
            // In the C# literal, [\\n] becomes the template text [\n], which renders as
            // Environment.NewLine.
            var type = Type(EventTypeBL.EventCode.UserLogin, "User $username$ logged in[\\n]at the centre");

            // $username$ renders as the login followed by the full name in parentheses.
            Assert.Equal("User op<1> (Ann Lee) logged in" + System.Environment.NewLine + "at the centre", EventLogBL.GetEventText(login, type, false));

            // In markup the user becomes a bold blue Run, with < and > escaped as &lt; and &gt;.
            string markup = EventLogBL.GetEventText(login, type, true);
            Assert.Contains("<Run FontWeight=\"Bold\" Foreground=\"Blue\" Background=\"Transparent\">op&lt;1&gt; (Ann Lee)</Run>", markup);
            Assert.DoesNotContain("<1>", markup);
        }

        [Fact]
        public void AValveEventNamesTheValveTheUserAndTheReportedState()
        {
            // The status key is added without dollar signs and the reason key with them; both fill
            // their placeholders.
            var data = EventLogBL.FillEventUser(user, null);
            data.Add("status", "manualopen");
            data.Add("$reason$", "test");
            EventLog e = EventLogBL.CreateEventLog(EventTypeBL.EventCode.DigitalOutputStatusChanged, IccEntityType.DigitalOutput, 7, null, data);
            e.AddElementInfo(7, IccEntityType.DigitalOutput, "V-7", "Block A");
            // Both the element and the user are attached before rendering. $elementtype$ becomes
            // Relay/Valve for a digital output, and status manualopen becomes Manual Open.
            UserBL.AddElementInfo(user, e);

            Assert.Equal("Relay/Valve V-7 is Manual Open by op<1> (Ann Lee): test",
                EventLogBL.GetEventText(e, Type(EventTypeBL.EventCode.DigitalOutputStatusChanged, "$elementtype$ $elementid$ is $status$ by $username$: $reason$"), false));

            // A hardware failure lists every reason it carries, and a status with none known still
            // gives the general hardware failure.
            var failure = Type(EventTypeBL.EventCode.DigitalOutputHWFailure, "$elementid$: $status$", alarm: true);
            // The status holds reasons, each wrapped in asterisks. Two known reasons render in
            // order, joined by a comma.
            EventLog hw = EventLogBL.CreateEventLog(EventTypeBL.EventCode.DigitalOutputHWFailure, IccEntityType.DigitalOutput, 7, null,
                new Dictionary<string, object> { { "status", "*acfailure**overcurrent*" } });
            hw.AddElementInfo(7, IccEntityType.DigitalOutput, "V-7", "Block A");
            Assert.Equal("V-7: AC Failure, Over Current", EventLogBL.GetEventText(hw, failure, false));
            // SetData replaces the status with an unknown reason, which falls back to the general
            // hardware failure text from the resource dictionary.
            EventLogBL.SetData(hw, "status", "*other*");
            Assert.Equal("V-7: " + IccDictionary.FieldUnitDef_Failure_GeneralHardwareFailure, EventLogBL.GetEventText(hw, failure, false));

            // In markup, an alarm type colours the whole message.
            Assert.StartsWith("<Span Foreground=\"Red\">", EventLogBL.GetEventText(hw, failure, true));
        }

        [Fact]
        public void ACalculatedValueEventNamesItsAnalogOrDigitalValue()
        {
            // One template serves both kinds of calculated value: $elementid$ takes the third
            // AddElementInfo argument (CVD-3, CVA-4), not the fourth.
            var type = Type(EventTypeBL.EventCode.ValueAboveHigh, "Calculated value $elementid$ is above its high limit");
            EventLog digital = EventLogBL.CreateEventLog(EventTypeBL.EventCode.ValueAboveHigh, IccEntityType.CalcValueDigital, 3, null, new Dictionary<string, object>());
            digital.AddElementInfo(3, IccEntityType.CalcValueDigital, "CVD-3", "Pump on");
            EventLog analog = EventLogBL.CreateEventLog(EventTypeBL.EventCode.ValueAboveHigh, IccEntityType.CalcValueAnalog, 4, null, new Dictionary<string, object>());
            analog.AddElementInfo(4, IccEntityType.CalcValueAnalog, "CVA-4", "Flow sum");

            Assert.Equal("Calculated value CVD-3 is above its high limit", EventLogBL.GetEventText(digital, type, false));
            Assert.Equal("Calculated value CVA-4 is above its high limit", EventLogBL.GetEventText(analog, type, false));
        }

        [Fact]
        public void WithoutAProjectVolumesStayInLitersWithTwoDecimals()
        {
            // A cache holding only litres and litres per hour becomes the static cache, and the
            // finally block clears it whether the assertions pass or not.
            var cache = new CacheData();
            cache.BuildData(new List<Unit> { new Unit { Id = (int)Unit.Units.Liter1, Abbreviation = "L", A = 1 }, new Unit { Id = (int)Unit.Units.LiterPerHour, Abbreviation = "L/h", A = 1 } });
            CacheData.Cache = cache;
            try
            {
                // For each of these entity types, act 12.5 renders as 12.50 L: litres with two
                // decimals, since no project is loaded.
                foreach (IccEntityType t in new[] { IccEntityType.FieldUnit, IccEntityType.User, IccEntityType.Domain, IccEntityType.MeterDI, IccEntityType.VirtualMeter })
                {
                    EventLog e = EventLogBL.CreateEventLog(EventTypeBL.EventCode.FertTankFilled, t, 2, null, new Dictionary<string, object> { { "act", 12.5 } });
                    Assert.Equal("12.50 L", EventLogBL.GetEventText(e, Type(EventTypeBL.EventCode.FertTankFilled, "$act$"), false));
                }
                // The shipped templates of these codes show no value, but the value is formatted all the same.
                foreach (var code in new[] { EventTypeBL.EventCode.NetProtectNegativeAccDevFailure, EventTypeBL.EventCode.NetProtectNegativeFlowDevFailure })
                    Assert.NotEmpty(EventLogBL.GetEventText(EventLogBL.CreateEventLog(code, IccEntityType.NetProtect, 2, null, new Dictionary<string, object> { { "dev", 12.5 } }), Type(code, "$dev$"), false));
                // For a fertilizer tank, the fillvolume key feeds the $filledquantity$
                // placeholder, rendered with two decimals and no unit.
                EventLog tank = EventLogBL.CreateEventLog(EventTypeBL.EventCode.FertTankFilled, IccEntityType.FertTank, 2, null, new Dictionary<string, object> { { "fillvolume", 12.5 } });
                Assert.Equal("12.50", EventLogBL.GetEventText(tank, Type(EventTypeBL.EventCode.FertTankFilled, "$filledquantity$"), false));
            }
            finally { CacheData.Cache = null; }
        }
    }
}

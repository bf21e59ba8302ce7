/*
 * Takes factories from a freshly composed MEF container and checks what they put into new
 * entities. The irrigation-program and valve tests serve a FakeChannel whose reply holds the
 * stored names, then build a validation list over an empty collection. They expect the factory to
 * pick the first number not taken. The valve test also sets a process-wide project whose units the
 * new valve copies. The catalogue tests pass in a list with stored entries and check that the
 * factory keeps or restores their fields and adds the missing ones as new.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Application.Factories;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using TrackableEntities;
using Xunit;

namespace SYTAREX.Application.Validation.Tests
{
    /// <summary>
    /// The factories as the program takes them from the MEF container: defaults, the next free
    /// name from the stored ones, and the seeded catalogues.
    /// </summary>
    public class FactoryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test composes its own container and
        /// replaces the shared unit cache.
        /// </summary>
        private readonly CompositionContainer container = Composition.Compose();

        public void Dispose()
        {
            ServiceHelper.ServiceFactory = null;
            // Constructing ProjectBL with null clears the project the valve test sets, so that
            // project does not carry into later tests.
            new ProjectBL(null);
        }

        [Fact]
        public async Task NewIrrigationProgram_GetsItsDefaults_AndTheFirstFreeName()
        {
            // Name001 is taken, so the first free number is 002.
            var stored = new List<NameAccessValidationList>
            {
                new NameAccessValidationList(1, "New Name001", 1),
                new NameAccessValidationList(2, "NEW NAME003 ", 2),
            };
            Composition.Serve(new FakeChannel<IIrrigationProgramService>(request =>
                Task.FromResult(new IrrigationProgramResponse { ValidationList = stored })).Service);
            var programs = new ValidationIrrigationPrograms(container, new ObservableCollection<IrrigationProgram>());

            var program = await container.GetExportedValue<IrrigationProgramFactory>().CreateIrrigationProgram(4, programs, null, null);

            Assert.Equal("New Name002", program.Name);
            Assert.Equal(4, program.FieldUnitId);
            Assert.Equal((byte)IrrigationProgram.IrrigationBasisTypes.Time, program.IrrigationBasis);
            Assert.Equal(25, program.HighFlowPercent);
            Assert.Equal(25, program.LowFlowPercent);
            Assert.Equal(100, program.UserFactor);
            Assert.True(program.Active);
            Assert.Equal((byte)IrrigationProgram.ProgramStatuses.Ready, program.Program_Status);
        }

        [Fact]
        public async Task NewValve_TakesTheProjectsUnits_AndANameAfterTheStoredOnes()
        {
            // The project's naming convention, flow unit and ground area unit feed the new valve;
            // under this convention the name takes the last argument, 7, as a three-digit prefix.
            new ProjectBL(new Project { WaterFlowUnit = 51, WaterFlowDecimalPlaces = 2, GroundAreaUnit = 152, NamingConvention = (int)ProjectBL.NamingConvention.FieldUnit });
            Composition.Serve(new FakeChannel<IDOValveService>(request => Task.FromResult(new DOValveResponse
            {
                ValidationList = new List<NameAccessValidationList>
                {
                    new NameAccessValidationList(1, "007DOAuto001", 0),
                    new NameAccessValidationList(2, "007DOAuto002", 0),
                    new NameAccessValidationList(3, "DO_Auto001", 0),
                },
                IOChannelValidationList = new List<IOChannelValidationList>(),
            })).Service);
            var valves = new ValidationDOValves(container, new ObservableCollection<DOValve>());

            // The stored names with prefix 007 take 001 and 002, so the valve becomes
            // 007DOAuto003.
            var valve = await container.GetExportedValue<DOValveFactory>().CreateDOValve(9, valves, 7);

            Assert.Equal("007DOAuto003", valve.Name);
            Assert.Equal(9, valve.FieldUnitId);
            Assert.Equal(1.0, valve.Efficiency);
            Assert.Equal(51, valve.FlowUnit);
            Assert.Equal(152, valve.GroundAreaUnit);
        }

        [Fact]
        public void NewUser_MayLogIn_AndSpeaksTheUsersLanguage()
        {
            var users = new ValidationUsers(container, new ObservableCollection<User>());

            // CreateUser needs no service call; the language comes from the current UI culture.
            var user = container.GetExportedValue<UserFactory>().CreateUser(users);

            Assert.True(user.Active && user.CanLogin && user.RemoteControl && user.Public);
            Assert.False(user.Supervisor || user.WebApiAccess || user.CanStopLineForever);
            Assert.Equal(string.Empty, user.Login);
            Assert.Equal(CultureInfo.CurrentUICulture.Name, user.Language);
        }

        [Fact]
        public void EventTypeCatalogue_AddsEveryCode_AndKeepsTheUsersNotifications()
        {
            // The stored login event type keeps its group and its email notification, while the
            // catalogue resets its name and sets UserAction.
            var loginType = new EventType { Id = 3, IccId = (int)EventTypeBL.EventCode.UserLogin, Name = "old", GroupId = 8, NotifyEmail = true };
            var eventTypes = new List<EventType> { loginType };

            container.GetExportedValue<EventTypeFactory>().CreateEventTypes(eventTypes);

            Assert.Equal(8, loginType.GroupId);
            Assert.True(loginType.NotifyEmail);
            Assert.NotEqual("old", loginType.Name);
            Assert.True(loginType.UserAction);
            // Each code appears once, so the stored type is updated in place and not added again;
            // every other type is new and tracked as Added.
            Assert.Equal(eventTypes.Count, eventTypes.Select(e => e.IccId).Distinct().Count());
            Assert.All(eventTypes.Where(e => e != loginType), e => Assert.Equal(TrackingState.Added, e.TrackingState));
            Assert.Contains(eventTypes, e => e.IccId == (int)EventTypeBL.EventCode.StartApplication);
        }

        [Fact]
        public void EventTypeCatalogue_TellsAScheduledOpenFromAScheduledClose()
        {
            var eventTypes = new List<EventType>();

            container.GetExportedValue<EventTypeFactory>().CreateEventTypes(eventTypes);

            var openAt = eventTypes.Single(e => e.IccId == (int)EventTypeBL.EventCode.DigitalOutputUserManualOpenAt);
            var closeAt = eventTypes.Single(e => e.IccId == (int)EventTypeBL.EventCode.DigitalOutputUserManualCloseAt);
            // The two scheduled manual texts differ only in open and close, and the catalogue
            // keeps them apart.
            Assert.Equal("Digital Output $elementid$ schedule manual open by $username$", openAt.Text);
            Assert.Equal("Digital Output $elementid$ schedule manual close by $username$", closeAt.Text);
        }

        [Fact]
        public void UnitCatalogue_RestoresStoredUnits_AndConvertsThroughItsFactors()
        {
            // Stored unit 41 carries a changed name and factor; the catalogue restores both to its
            // own values.
            var liter = new Unit { Id = 41, Name = "changed", A = 5 };
            var units = new List<Unit> { liter };

            container.GetExportedValue<UnitFactory>().CreateUnits(units);
            var byId = units.ToDictionary(u => u.Id);

            Assert.Equal("Liter", liter.Name);
            Assert.Equal(1000, liter.A);
            // Unit 42 was not passed in, so the factory adds it as new.
            Assert.Equal(TrackingState.Added, byId[42].TrackingState);
            // Converting 100 from unit 300 to unit 301 through their factors gives 212, compared
            // to 6 decimal places.
            Assert.Equal(212, UnitBL.Convert(byId[300], byId[301], 100), 6);
        }
    }
}

/*
 * Builds validation lists over change-tracked collections with stored data served by a
 * FakeChannel, adds entities to them, and reads each entity's errors as a dictionary from property
 * name to messages. Most checks here run when an entity is added or a property changes, with no
 * explicit call. The irrigation-program test also awaits CheckModelValidity after a batch of
 * settings, and SetDOValvesDic to make the list check again. The fert test works on a single
 * ValidationIrrigationFert without a list, and the ticket-note test only initializes a list over a
 * note it already holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Application.Factories;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using TrackableEntities.Client;
using Xunit;

namespace SYTAREX.Application.Validation.Tests
{
    /// <summary>
    /// Entities added to a validation list the way a form adds a new one: created by the factory,
    /// then put into the list's change-tracked collection (entities report their changes only
    /// while tracked).
    /// </summary>
    public class ValidationTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own container and, through AddProgram, its own program list.
        /// </summary>
        private readonly CompositionContainer container = Composition.Compose();
        private readonly ChangeTrackingCollection<IrrigationProgram> programs = new ChangeTrackingCollection<IrrigationProgram>(new IrrigationProgram[0]);
        private ValidationIrrigationPrograms list;

        public void Dispose() => ServiceHelper.ServiceFactory = null;

        private async Task<IrrigationProgram> AddProgram()
        {
            // The list is built and initialized on the first call in a test, over an empty
            // stored-name reply; later calls reuse it, so the fake is served only then.
            if (list == null)
            {
                Composition.Serve(new FakeChannel<IIrrigationProgramService>(request =>
                    Task.FromResult(new IrrigationProgramResponse { ValidationList = new List<NameAccessValidationList>() })).Service);
                list = new ValidationIrrigationPrograms(container, programs);
                await list.Initialize();
            }
            // The factory names the program against the list, which already holds the test's
            // earlier programs, so the second program gets New Name002.
            var program = await container.GetExportedValue<IrrigationProgramFactory>().CreateIrrigationProgram(1, list, null, null);
            programs.Add(program);
            return program;
        }

        /// <summary>
        /// Casts the entity's Validation to ValidationBase to reach its errors, keyed by property
        /// name.
        /// </summary>
        private static Dictionary<string, List<string>> Errors(IValidatedModel model) => ((ValidationBase)model.Validation).ErrorValidationList;

        [Fact]
        public async Task IrrigationProgram_FlagsFlowPercentMainLineValveAndQuantity_AndPassesAValidOne()
        {
            var good = await AddProgram();
            Assert.True(good.Validation.IsValid);

            var valves = new Dictionary<int, DigitalOutputLookupData> { [9] = new DigitalOutputLookupData { Id = 9, OwnerType = IccEntityType.FertPump } };
            await list.SetDOValvesDic(valves);
            var bad = await AddProgram();
            bad.HighFlowPercent = 120;
            bad.MainLineId = 5;
            bad.IrrigationProgramValves.Add(new IrrigationProgramValve { OutputType = (byte)IccEntityType.DigitalOutput, OutputId = 9 });
            // With a quantity basis, a liter meter and a cubic-meter quantity of 70000, the water
            // quantity goes past its limit and is reported under "Water".
            bad.IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Quantity;
            bad.MeterUnit = (int)Unit.Units.Liter1;
            bad.WaterQuantityUnit = (int)Unit.Units.CubicMeter;
            bad.ActualWaterQuantity = 70000;
            // Awaiting CheckModelValidity runs the full check over all the settings above before
            // the errors are read.
            await ((ValidationBase)bad.Validation).CheckModelValidity();

            Assert.Equal("New Name002", bad.Name);
            Assert.Equal(new[] { "HighFlowPercent", "MainLineId", "Water" }, Errors(bad).Keys);
            // The message quotes the limit 65.535 formatted by the current culture, so the
            // assertion holds under any decimal separator.
            Assert.Contains(65.535.ToString(), Errors(bad)["Water"][0]);
            Assert.True(bad.Validation.IsValid == false && ((ValidationBase)bad.Validation).IsInvalid);

            // Once the valve's owner is a main line and the list gets the dictionary again, the
            // MainLineId error clears without another check call, and the valid program stays
            // valid.
            valves[9].OwnerType = IccEntityType.MainLine;
            await list.SetDOValvesDic(valves);
            Assert.False(Errors(bad).ContainsKey("MainLineId"));
            Assert.True(good.Validation.IsValid);
        }

        [Fact]
        public async Task ValveList_CatchesNamesAndAccessIdsTakenByStoredOrListedValves()
        {
            // The stored valve 11 holds the name North and access id 5.
            Composition.Serve(new FakeChannel<IDOValveService>(request => Task.FromResult(new DOValveResponse
            {
                ValidationList = new List<NameAccessValidationList> { new NameAccessValidationList(11, "North", 5) },
                IOChannelValidationList = new List<IOChannelValidationList>(),
            })).Service);
            var valves = new ChangeTrackingCollection<DOValve>(new DOValve[0]);
            var valveList = new ValidationDOValves(container, valves);
            await valveList.Initialize();
            var factory = container.GetExportedValue<DOValveFactory>();
            var first = await factory.CreateDOValve(1, valveList, null);
            valves.Add(first);
            var second = await factory.CreateDOValve(1, valveList, null);
            valves.Add(second);

            // The name match ignores case and the trailing space, so "north " collides with the
            // stored North.
            first.Name = "north ";
            second.AccessId = 5;

            // The factory counts the first listed valve, so the second takes DO_Auto002.
            Assert.Equal("DO_Auto002", second.Name);
            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(first)["Name"]);
            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(second)["AccessId"]);

            second.AccessId = 6;
            Assert.True(second.Validation.IsValid);

            // Two listed valves with the same access id flag each other.
            first.AccessId = 6;
            Assert.True(Errors(first).ContainsKey("AccessId"));
            Assert.True(Errors(second).ContainsKey("AccessId"));

            // Moving the first valve off 6 checks the second again, and its error clears.
            first.AccessId = 0;
            Assert.True(second.Validation.IsValid);
        }

        [Fact]
        public async Task InterfaceList_CatchesASerialPortTakenByAStoredInterface()
        {
            // The stored interface 4 has serial communication on COM3.
            Composition.Serve(new FakeChannel<IIFIService>(request => Task.FromResult(new IFIResponse
            {
                ValidationList = new List<IFIValidationList> { new IFIValidationList { Id = 4, Name = "North", SerialCommActive = true, CommPort = "COM3" } },
            })).Service);
            var ifis = new ChangeTrackingCollection<IFI>(new IFI[0]);
            var ifiList = new ValidationIFIs(ifis);
            await ifiList.Initialize();
            var ifi = new IFI { Name = "South", Password = "1234", SerialCommActive = true, CommPort = "COM3" };

            // Adding an interface with serial on and the same port flags CommPort; changing the
            // port clears it.
            ifis.Add(ifi);

            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(ifi)["CommPort"]);
            ifi.CommPort = "COM4";
            Assert.True(ifi.Validation.IsValid);
        }

        [Fact]
        public async Task MeterList_CatchesARemoteUnitsAnalogChannelTakenByAStoredInput()
        {
            // The stored analog input on a remote field unit belongs to owner 5 and holds the same
            // numbers 2 and 3 as the new meter's channel and module, so adding the meter flags
            // PhysicalConnection.
            Composition.Serve(new FakeChannel<IMeterDIService>(request => Task.FromResult(new MeterDIResponse
            {
                ValidationList = new List<NameAccessValidationList>(),
                IOChannelValidationList = new List<IOChannelValidationList>
                {
                    new IOChannelValidationList(7, ElementTypes.AI, IOPhysicalConnectionType.RemoteFieldUnit, 2, 3) { OwnerId = 5 },
                },
                ReportTableValidationList = new List<IOChannelValidationList>(),
            })).Service);
            var meters = new ChangeTrackingCollection<MeterDI>(new MeterDI[0]);
            var meterList = new ValidationMeterDIs(container, meters);
            await meterList.Initialize();
            var meter = new MeterDI { Name = "Meter", FieldUnitId = 5, AnalogInput = true, PhysicalConnectionType = (byte)IOPhysicalConnectionType.RemoteFieldUnit, IOModuleId = 3, IOModuleChannel = 2 };

            meters.Add(meter);

            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(meter)["PhysicalConnection"]);
        }

        [Fact]
        public async Task MainLine_WhoseMeterIsNotListed_ReportsOnlyTheMissingMeter()
        {
            Composition.Serve(new FakeChannel<IMainLineService>(request => Task.FromResult(new MainLineResponse
            {
                ValidationList = new List<NameAccessValidationList>(),
            })).Service);
            var lines = new ChangeTrackingCollection<MainLine>(new MainLine[0]);
            var lineList = new ValidationMainLines(container, lines)
            {
                IrrProgsList = new List<IrrProgViewLookupData>
                {
                    new IrrProgViewLookupData { Name = "P1", MainLineId = 3, IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Quantity, IrrQuantity = 100000 },
                },
                MetersList = new List<MeterLookupData>(),
                VirtualMetersList = new List<MeterLookupData>(),
                ValvesInIrrProg = new List<int>(),
            };
            await lineList.Initialize();
            // Meter 8 is in neither meter list, so the line's MeterID is reported with a message
            // naming P1, the quantity program that needs the meter.
            var line = new MainLine { Id = 3, Name = "Line", MeterType = 5, MeterID = 8 };

            lines.Add(line);

            Assert.Equal(new[] { string.Format(IccDictionary.Messages_ErrorMeterNotSelected_RequireForIrrigationProgram, "P1") }, Errors(line)["MeterID"]);
        }

        [Fact]
        public async Task FertByVolume_MustFitTheFertMetersPulseCount_AsTheWebChecksIt()
        {
            var meter = new MeterLookupData { Id = 4, PulseUnit = (int)Unit.Units.Liter1, VolumeUnit = (int)Unit.Units.Liter };
            var pump = new FertPumpLookupData { Id = 3, MeterID = 4 };
            // Builds a fert by liters on pump 3, whose meter 4 has pulse unit Liter1 and volume
            // unit Liter, binds it with SetModel and runs CheckValidity with that meter and pump
            // and no digital outputs.
            async Task<ValidationIrrigationFert> Check(double liters)
            {
                var fert = new IrrigationProgramFert { FertBasis = (byte)IrrigationProgramFertBL.FertilizationBases.Liter, FertPumpId = 3, FertQuantity = liters };
                var validation = new ValidationIrrigationFert();
                await validation.SetModel(fert, true);
                validation.CheckValidity(fert, null, meter, pump, new Dictionary<int, DigitalOutputLookupData>());
                return validation;
            }

            // 70000 liters is flagged under FertQuantity and 65000 passes, so for this meter the
            // limit lies between the two.
            var tooMuch = await Check(70000);
            var enough = await Check(65000);

            Assert.Equal(new[] { "FertQuantity" }, tooMuch.ErrorValidationList.Keys);
            Assert.True(enough.IsValid);
        }

        [Fact]
        public async Task TicketNoteList_GivesEachPassedNoteItsValidation()
        {
            // The note is already in the collection the list is built over; Initialize alone gives
            // it a Validation that reports valid.
            var note = new WDTicketNote { Note = "Valve leaks" };
            var notes = new ChangeTrackingCollection<WDTicketNote>(new[] { note });

            await new ValidationWDTicketNotes(notes).Initialize();

            Assert.True(note.Validation.IsValid);
        }

        [Fact]
        public async Task UnitList_ChecksANewNameAgainstStoredNamesAndANewAbbreviationAgainstStoredAbbreviations()
        {
            // The stored time unit of the catalogue is "Seconds", abbreviated "sec".
            Composition.Serve(new FakeChannel<IUnitService>(request => Task.FromResult(new UnitResponse { Units = new List<Unit>(CacheData.Cache.UnitList) })).Service);
            var units = new ChangeTrackingCollection<Unit>(new Unit[0]);
            var unitList = new ValidationUnits(container, units);
            // Initialize loads the served copy of the cached catalogue as the stored units.
            await unitList.Initialize();
            var factory = container.GetExportedValue<UnitFactory>();
            // The factory creates a time unit, and SetDefault fills it against the list before the
            // unit is tracked.
            var unit = factory.CreateUnit((int)Common.UnitClassification.Time);
            factory.SetDefault(unit, unitList);
            units.Add(unit);

            // Both values match the stored time unit, the name in another case, so Name and
            // Abbreviation are each flagged.
            unit.Name = "seconds";
            unit.Abbreviation = "sec";

            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(unit)["Name"]);
            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorDuplicateValue }, Errors(unit)["Abbreviation"]);
        }

        [Fact]
        public async Task UnitList_WithNoStoredUnits_ReportsTheNameOfANewUnitAsEmptyUntilItIsEntered()
        {
            Composition.Serve(new FakeChannel<IUnitService>(request => Task.FromResult(new UnitResponse { Units = new List<Unit>() })).Service);
            var units = new ChangeTrackingCollection<Unit>(new Unit[0]);
            var unitList = new ValidationUnits(container, units);
            await unitList.Initialize();
            // The unit gets its class directly and no name, and SetDefault leaves Name empty here,
            // as the error below shows.
            var unit = new Unit { Class = (int)Common.UnitClassification.Time };
            container.GetExportedValue<UnitFactory>().SetDefault(unit, unitList);
            units.Add(unit);

            // Changing only the abbreviation checks the unit again: Name stays empty and flagged,
            // while "min" clashes with nothing stored.
            unit.Abbreviation = "min";

            Assert.Equal(new[] { SytarexDictionary.Messages_ErrorEmptyValue }, Errors(unit)["Name"]);
            Assert.False(Errors(unit).ContainsKey("Abbreviation"));
        }
    }
}

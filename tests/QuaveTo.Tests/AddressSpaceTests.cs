/*
 * Drives the OPC plug-in through ServerHost and through direct AppPlugin calls, against server
 * answers that are all set once in the constructor. The tests cover browsing, item ids, reads,
 * writes, properties, licensing and sign-in. Valve operations and saved meter flows are recorded
 * in lists for the tests to inspect, while a static list collects every sign-in of the process.
 * Meter flows are checked across the unit conversions in the unit answer, both on load and after a
 * push through the plug-in's private static updater. The licence flag is read by the project
 * answer at call time, so a test can turn it off before starting a host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SYTAREX.External.WeatherStation.Tests;
using OPCToolkit;
using SYTAREX.Domain;
using SYTAREX.Service;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace QuaveTo.Tests
{
    /// <summary>
    /// The FieldUnits address space as the OPC server reaches it through AppPlugin, against one
    /// server world: field units North (1) and South (2), valve "Valve 5" on North. One class: the
    /// plug-in's tree and the host's item table live for the whole process.
    /// </summary>
    public class AddressSpaceTests : IDisposable
    {
        /// <summary>
        /// The full item id of the only valve, built from the folder names that the browse test
        /// walks down.
        /// </summary>
        private const string Valve = "FieldUnits.North.DigitalOutputs.Valve 5";
        private readonly ServerFake server = new ServerFake();
        /// <summary>
        /// Every valve operation is stored with its request, in call order; each addition takes a
        /// lock on the list.
        /// </summary>
        private readonly List<KeyValuePair<string, DOValveRequest>> valveCalls = new List<KeyValuePair<string, DOValveRequest>>();
        // Flow of every meter and virtual meter the plug-in saves.
        private readonly List<double> savedFlows = new List<double>();
        /// <summary>
        /// The project answer reads this each time it runs, so setting it to false before a host
        /// starts makes the project report no OPC licence.
        /// </summary>
        private bool licensed = true;
        // Sign-ins of the whole run: the plug-in tries one at its first call, then at most every 5 s.
        private static readonly List<string> logins = new List<string>();

        public AddressSpaceTests()
        {
            // Nothing listens here: the dispatcher subscription fails at once and stays off.
            ServiceHelper.ServiceURI = "net.tcp://localhost:1/NewSytarex/";
            // Each Serve call chains on the one before and registers an answer that receives the
            // operation name and the request. This first answer records every sign-in as its
            // SelectLogin and NewPassword joined by a slash, and replies with a null response.
            server.Serve<IUserService>((op, request) =>
                {
                    lock (logins)
                        logins.Add(((UserRequest)request).SelectLogin + "/" + ((UserRequest)request).NewPassword);
                    return Task.FromResult<UserResponse>(null);
                })
                .Serve<IProjectService>((op, request) => Task.FromResult(new ProjectResponse { Project = new Project { Id = 1, WaterQuantityUnit = 42 }, LicenseHasOPC = licensed }))
                .Serve<IUnitService>((op, request) => Task.FromResult(new UnitResponse { Units = new List<Unit> { new Unit { Id = 42, Name = "Cubic meter", Abbreviation = "m3", A = 1 },
                    new Unit { Id = (int)Unit.Units.LiterPerSecond, A = 1 }, new Unit { Id = (int)Unit.Units.LiterPerHour, A = 3600 },
                    new Unit { Id = (int)Unit.Units.CubicMeterPerHour, Abbreviation = "m3/h", A = 3.6 } } }))
                .Serve<IFieldUnitService>((op, request) => Task.FromResult(new FieldUnitResponse
                {
                    LookupDataList = new List<SYTAREX.Application.LookupData> { new SYTAREX.Application.LookupData(2, "South"), new SYTAREX.Application.LookupData(1, "North") }
                }))
                .Serve<IDOValveService>((op, request) =>
                {
                    // Every valve operation is recorded under its name. Only GetData returns data;
                    // any other operation gets an empty response.
                    var r = (DOValveRequest)request;
                    lock (valveCalls)
                        valveCalls.Add(new KeyValuePair<string, DOValveRequest>(op, r));
                    if (op != "GetData")
                        return Task.FromResult(new DOValveResponse());
                    // A lookup lists Valve 5 only for field unit 1, so North has one digital
                    // output and South has none. A full read returns the valve with StatusBits 4 |
                    // 16 and AccDay 2.5.
                    if (r.JustLookup)
                        return Task.FromResult(new DOValveResponse { LookupDataList = r.SelectFieldUnitId == 1 ? new List<DigitalOutputLookupData> { new DigitalOutputLookupData { Id = 5, Name = "Valve 5" } } : new List<DigitalOutputLookupData>() });
                    return Task.FromResult(new DOValveResponse { DOValves = new List<DOValve> { new DOValve { Id = 5, Name = "Valve 5", FieldUnitId = 1, StatusBits = 4 | 16, AccDay = 2.5 } } });
                })
                // Flow is stored in l/s for virtual meters and in l/h for meters; both show m3/h.
                .Serve<IVirtualMeterService>((op, request) =>
                {
                    // An Update stores the flow of its first item. Every operation echoes the
                    // request's DataList back, or returns virtual meter 7 with Flow 1 and FlowUnit
                    // m3/h when that list is null.
                    var r = (VirtualMeterRequest)request;
                    if (op == "Update")
                        lock (savedFlows)
                            savedFlows.Add(r.DataList[0].Flow);
                    return Task.FromResult(r.JustLookup
                        ? new VirtualMeterResponse { MeterLookupDataList = new List<MeterLookupData> { new MeterLookupData { Id = 7, Name = "VM 7" } } }
                        : new VirtualMeterResponse { VirtualMeters = r.DataList ?? new List<VirtualMeter> { new VirtualMeter { Id = 7, Name = "VM 7", FieldUnitId = 1, Flow = 1, FlowUnit = (int)Unit.Units.CubicMeterPerHour, VolumeUnit = 42, IOSample = new IOSample() } } });
                })
                .Serve<IMeterDIService>((op, request) =>
                {
                    // Meters follow the same shape: an Update stores the first flow, and the meter
                    // returned by default is meter 8 with Flow 1000.
                    var r = (MeterDIRequest)request;
                    if (op == "Update")
                        lock (savedFlows)
                            savedFlows.Add(r.DataList[0].Flow);
                    return Task.FromResult(r.JustLookup
                        ? new MeterDIResponse { LookupDataList = new List<MeterLookupData> { new MeterLookupData { Id = 8, Name = "Meter 8" } } }
                        : new MeterDIResponse { MeterDIs = r.DataList ?? new List<MeterDI> { new MeterDI { Id = 8, Name = "Meter 8", FieldUnitId = 1, Flow = 1000, FlowUnit = (int)Unit.Units.CubicMeterPerHour, VolumeUnit = 42, IOSample = new IOSample() } } });
                });
        }

        public void Dispose() => server.Dispose();

        [Fact]
        public void MeterFlow_IsShownInItsFlowUnitOnLoadAndPush_AndSavedAsStored()
        {
            const string vm = "FieldUnits.North.VirtualMeters.VM 7", meter = "FieldUnits.North.Meters.Meter 8";
            var host = new ServerHost(new AppPlugin());
            host.Start();
            // AddItems returns how many items it created, so all four existing paths count.
            Assert.Equal(4, host.AddItems(vm + ".Flow", vm + ".Accumulator", meter + ".Flow", meter + ".Accumulator"));
            // On load, virtual meter 7, stored with Flow 1, reads 3.6, and meter 8, stored with
            // Flow 1000, reads 1.0; both are shown in their m3/h FlowUnit.
            Assert.Equal(3.6, host.Read(vm + ".Flow").Value);
            Assert.Equal(1.0, host.Read(meter + ".Flow").Value);

            // The plug-in's dispatcher callback is a non-public static property of its helper
            // type. It is fetched by reflection so the test can push updates as a dispatcher
            // would.
            var updater = (IDispatcherCallback)typeof(AppPlugin).Assembly.GetType("SYTAREX.OPC.Helper.Helper")
                .GetProperty("updater", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            updater.UpdatedData(new List<DispatchData>
            {
                new DispatchData(typeof(VirtualMeter), 7, new List<string> { "Flow" }, new List<object> { 2.0 }),
                new DispatchData(typeof(MeterDI), 8, new List<string> { "Flow" }, new List<object> { 2000.0 })
            });
            // Polls up to 50 times, 100 ms apart, until the meter flow moves off its loaded 1.0,
            // because the push is not awaited here.
            for (int i = 0; i < 50 && Equals(host.Read(meter + ".Flow").Value, 1.0); i++)
                Thread.Sleep(100);
            // After the push, 2.0 for the virtual meter reads 7.2 (2 × 3.6) and 2000 for the meter
            // reads 2.0 (2000 / 1000).
            Assert.Equal(7.2, host.Read(vm + ".Flow").Value);
            Assert.Equal(2.0, host.Read(meter + ".Flow").Value);

            // Writing each accumulator saves its meter. The saved flows are the stored values 2.0
            // and 2000.0 in write order, not the shown 7.2 and 2.0.
            Assert.Equal(0, host.Write(vm + ".Accumulator", 0.0));
            Assert.Equal(0, host.Write(meter + ".Accumulator", 0.0));
            Assert.Equal(new[] { 2.0, 2000.0 }, savedFlows);
        }

        /// <summary>
        /// Returns the names of browse nodes whose Flags equal the given value. The tests use 1 to
        /// get folders such as DigitalOutputs and 2 to get values such as Status.
        /// </summary>
        private static string[] Names(BrowseNodeInfo[] nodes, int flags) => nodes.Where(n => n.Flags == flags).Select(n => n.Name).ToArray();

        [Fact]
        public void Browse_GoesDownFromTheRoot_ToAValvesLeaves()
        {
            var host = new ServerHost(new AppPlugin());
            host.Start();

            Assert.Equal(new[] { "FieldUnits" }, Names(host.Browse(""), 1));
            // The result comes back as North then South, even though the field unit lookup lists
            // South first.
            Assert.Equal(new[] { "North", "South" }, Names(host.Browse("FieldUnits"), 1));
            // Matching ignores letter case and the spaces around each path segment.
            BrowseNodeInfo[] unit = host.Browse(" fieldunits .NORTH");
            Assert.Contains("DigitalOutputs", Names(unit, 1));
            // A field unit has 15 folders, alongside leaves of its own such as CommFail.
            Assert.Equal(15, Names(unit, 1).Length);
            Assert.Contains("CommFail", Names(unit, 2));
            Assert.Equal(new[] { "Valve 5" }, Names(host.Browse("FieldUnits.North.DigitalOutputs"), 1));
            // South has no outputs, so its folder browses empty; an unknown root such as Plants
            // also browses empty.
            Assert.Empty(host.Browse("FieldUnits.South.DigitalOutputs"));
            BrowseNodeInfo[] valve = host.Browse(Valve);
            Assert.Empty(Names(valve, 1));
            // A valve has no folders and ten leaves, listed alphabetically.
            Assert.Equal(new[] { "CommFailure", "DailyAcc", "HWFailure", "ManualStatus", "MonthlyAcc", "Sample", "Status", "WeeklyAcc", "YearlyAcc", "YesterdayAcc" }, Names(valve, 2));
            Assert.Empty(host.Browse("Plants"));
        }

        [Fact]
        public void FullItemId_IsGivenOnlyForAnExistingLeafUnderTheRoot()
        {
            var plugin = new AppPlugin();

            // The leaf name matches regardless of case, but the returned id keeps the case it was
            // given: "status" yields Valve + ".status".
            Assert.Equal(Util.S_OK, plugin.BrowseGetFullItemID("status", Valve, out string id));
            Assert.Equal(Valve + ".status", id);
            // A leaf the valve lacks, a valve that does not exist and a path outside FieldUnits
            // are all refused with E_INVALIDARG; the first of these also leaves id null.
            Assert.Equal(Util.E_INVALIDARG, plugin.BrowseGetFullItemID("Pressure", Valve, out id));
            Assert.Null(id);
            Assert.Equal(Util.E_INVALIDARG, plugin.BrowseGetFullItemID("Status", "FieldUnits.North.DigitalOutputs.Valve 9", out id));
            Assert.Equal(Util.E_INVALIDARG, plugin.BrowseGetFullItemID("Status", "Plants.North", out id));
            // At the root, the id takes the branch's own spelling: "fieldunits" yields
            // "FieldUnits".
            Assert.Equal(Util.S_OK, plugin.BrowseGetFullItemID("fieldunits", "", out id));
            Assert.Equal("FieldUnits", id);
        }

        [Fact]
        public void SavedOpcParameters_AreTheCredentialsSignedInWith()
        {
            // A plug-in that no host has started still signs in on this first call.
            new AppPlugin().BrowseGetFullItemID("fieldunits", "", out string id);

            // The static list holds the sign-ins of every test run so far, so only distinct values
            // are compared: each one must be op/pw.
            lock (logins)
                Assert.Equal(new[] { "op/pw" }, logins.Distinct());
        }

        [Fact]
        public void WithoutTheOpcLicence_TheFirstItemIdIsRefusedAndNoItemCreated()
        {
            // Set before the host starts, so its project answer reports no OPC licence.
            licensed = false;
            var host = new ServerHost(new AppPlugin());
            host.Start();

            var plugin = (AppPlugin)host.Plugin;
            // The first item id triggers the licence check and is refused.
            Assert.Equal(Util.E_INVALIDARG, plugin.BrowseGetFullItemID("Status", Valve, out string id));
            // The licence is asked at most once a minute; in between, ids are validated by path alone.
            Assert.Equal(Util.S_OK, plugin.BrowseGetFullItemID("HWFailure", Valve, out id));
            // Even though the id was accepted by path, no item is created, nothing can be read,
            // and valve 5 is never requested by id.
            Assert.Equal(0, host.AddItems(Valve + ".HWFailure"));
            Assert.Null(host.Read(Valve + ".HWFailure"));
            Assert.DoesNotContain(valveCalls, c => c.Value.SelectById == 5);
        }

        [Fact]
        public void DataTypeProperty_IsTheVariantTypeOfTheItemsValue()
        {
            var plugin = new AppPlugin();
            new ServerHost(plugin).Start();

            // VT_BOOL for the boolean Status, VT_R8 for the double DailyAcc.
            foreach (var item in new[] { new KeyValuePair<string, short>(Valve + ".Status", 11), new KeyValuePair<string, short>(Valve + ".DailyAcc", 5) })
            {
                // numProp and ids are passed by ref; here exactly one property, the data type, is
                // asked for.
                int numProp = 1;
                int[] ids = { (int)OPC_PROPERTIES_ID.OPC_PROPERTY_DATATYPE };
                Assert.Equal(Util.S_OK, plugin.GetItemProperties(item.Key, true, false, ref numProp, ref ids, out string[] names, out string[] descr, out object[] values, out int[] errors));
                // Assert.Equal compares the two values as objects, so the property value must be
                // boxed as a short to match.
                Assert.Equal(item.Value, values[0]);
                Assert.Equal("Item Canonical DataType", descr[0]);
            }
        }

        [Fact]
        public void WrittenLeaves_BecomeTheValveCommands()
        {
            var host = new ServerHost(new AppPlugin());
            host.Start();

            // NoSuchLeaf is not created, so three of the four items are added.
            Assert.Equal(3, host.AddItems(Valve + ".Status", Valve + ".ManualStatus", Valve + ".Sample", Valve + ".NoSuchLeaf"));
            ServerItem status = host.Read(Valve + ".Status");
            // Status is read from the valve's loaded data as true, with GOOD quality.
            Assert.Equal(true, status.Value);
            Assert.Equal((short)OPCQuality.GOOD, status.Quality);
            // CommFailure was never added, so the host has no item for it.
            Assert.Null(host.Read(Valve + ".CommFailure"));

            // Writing true sends OpenManually and writing false sends CloseManually. The string
            // "open" sends no command, while false written to Sample still sends Sample. Every
            // write returns 0.
            Assert.Equal(0, host.Write(Valve + ".ManualStatus", true));
            Assert.Equal(0, host.Write(Valve + ".ManualStatus", false));
            Assert.Equal(0, host.Write(Valve + ".ManualStatus", "open"));
            Assert.Equal(0, host.Write(Valve + ".Sample", false));

            // Leaves out the GetData calls made while loading, so only the commands remain, in
            // write order.
            var commands = valveCalls.Where(c => c.Key != "GetData").ToList();
            Assert.Equal(new[] { "OpenManually", "CloseManually", "Sample" }, commands.Select(c => c.Key));
            DOValveRequest open = commands[0].Value;
            // Manual open is sent by valve id 5 with OperationEndTime set to DateTime.MaxValue.
            // Close is also sent by valve id, while Sample is sent by field unit id 1.
            Assert.Equal(5, open.SelectById);
            Assert.Equal(DateTime.MaxValue, open.OperationEndTime);
            Assert.Equal(5, commands[1].Value.SelectById);
            Assert.Equal(1, commands[2].Value.SelectFieldUnitId);
        }
    }
}

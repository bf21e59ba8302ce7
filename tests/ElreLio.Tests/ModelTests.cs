/*
 * Builds the site's view models from domain objects and checks the strings and lists they expose,
 * reaching non-public preparation methods through reflection. Some tests fill the static unit
 * cache or depend on the static project, so Dispose clears both after every test. The two
 * RealTimeData tests drive its update batch and subscription paths across threads, using
 * ManualResetEventSlim handshakes and a dispatcher class whose first Subscribe throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace ElreLio.Tests
{
    /// <summary>
    /// The site's view models, built as the controllers build them.
    /// </summary>
    public class ModelTests : IDisposable
    {
        // The site's unit cache, as PrepareCacheData leaves it: cubic metres only.
        private static void CacheCubicMetres()
        {
            // A fresh CacheData is built each time because CacheData.Cache is static. Its only
            // unit is cubic metre, abbreviated m3, which is how the expected strings end.
            CacheData.Cache = new CacheData();
            CacheData.Cache.BuildData(new List<Unit> { new Unit { Id = (int)Unit.Units.CubicMeter, Abbreviation = "m3", A = 1 } });
        }

        /// <summary>
        /// Looks up the non-public PrepareAllData overload whose parameter types equal the runtime
        /// types of args, invokes it and returns its Task for the caller to await. Since the types
        /// come from GetType, every argument must be non-null.
        /// </summary>
        private static Task Prepare(object model, params object[] args) => (Task)model.GetType().GetMethod("PrepareAllData", BindingFlags.Instance | BindingFlags.NonPublic,
            null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(model, args);

        public void Dispose()
        {
            // Resets both statics so a cache or project set by one test cannot leak into the next.
            CacheData.Cache = null;
            ProjectBL.SetProject(null);
        }

        [Fact]
        public void MapStart_OfAUserWithOnlyALatitude_KeepsTheProjectsLongitude()
        {
            // The user has only a latitude, so LatStr must come from the user (31.5) and LngStr
            // from the project (34.8).
            var map = new GISModel(new Project { Latitude = 32.1, Longitude = 34.8, Zoom = 12, LabelZoom = 14 }, new User { Latitude = 31.5 });

            Assert.Equal("31.5", map.LatStr);
            Assert.Equal("34.8", map.LngStr);
        }

        [Fact]
        public void SlaveChannels_AnAnalogOutputOnTheChannelOfAnInput_IsListedAsAnOutput()
        {
            // The slave's Id 7 is the IOModuleId of both the AI and the AO below, and both sit on
            // channel 1.
            var slave = new IRRInetMSlave { Id = 7, Name = "S7" };
            var fu = new FieldUnit { Id = 1, Name = "FU1" };
            var model = new IRRInetMSlaveModel(slave, fu, 0);

            // As Details calls it, with the slave's analog input and output on channel 1.
            typeof(IRRInetMSlaveModel).GetMethod("BuildIO", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, new object[] { slave,
                new List<AI> { new AI { Id = 11, Name = "Pressure", IOModuleId = 7, IOModuleChannel = 1 } },
                new List<AO> { new AO { Id = 12, Name = "Dosing", IOModuleId = 7, IOModuleChannel = 1 } }, null, null, null, null });

            // Each element lands in its own list even though they share a channel; the entries
            // expose the element through Value.
            Assert.Equal(11, Assert.Single(model.AIs).Value.Id);
            Assert.Equal(12, Assert.Single(model.AOs).Value.Id);
        }

        [Fact]
        public void LocalModule_OfAFieldUnitWithoutAType_TakesTheXlinkIcon()
        {
            var module = new LocalModuleModel(new IOModuleLookupData { Id = 3, Name = "M3", FieldUnitId = 1 }, new FieldUnit { Id = 1, Name = "FU1" }, 0);

            Assert.Equal("xl_c", module.StatusImage);
        }

        [Fact]
        public void Dashboard_FertilizerYear_IsTheYearsTotal()
        {
            CacheCubicMetres();
            // AccFertMonth is 3 and AccFertYear is 40, so the year text must show 40. Its unit
            // comes from the project's FertQuantityUnit and resolves to m3 through the cache.
            var dashboard = new DashboardModel(new SubSystemSummary { AccFertMonth = 3, AccFertYear = 40 }, "All", "", new Project { FertQuantityUnit = (int)Unit.Units.CubicMeter });

            Assert.Equal("Fertilizer year: 40 m3", dashboard.AccFertYear);
        }

        [Fact]
        public async Task Valve_WithAMeter_ShowsItsAccumulatedVolume()
        {
            CacheCubicMetres();
            // The accumulation has WaterTime 3600 and WaterVolume 12. Because the meter lookup's
            // VolumeUnit is cubic metres, the accumulator text ends in "12 m3".
            var doValve = new DOValve { Id = 5, Name = "V5", ValveAccumulation = new ValveAccumulation { WaterTime = 3600, WaterVolume = 12 } };
            var model = new DigitalOutputModel(doValve, new FieldUnit { Id = 1, Name = "FU1" }, 0);

            // The arguments follow the overload's order: the valve, then the main line, fertilizer
            // pump and meter lookups, then an int.
            await Prepare(model, doValve, new MainLineLookupData(), new FertPumpLookupData(), new MeterLookupData { VolumeUnit = (int)Unit.Units.CubicMeter }, 0);

            Assert.Equal(12, model.WaterQuantity);
            Assert.EndsWith(" , 12 m3", model.AccumulatorStr);
        }

        [Fact]
        public async Task MainLineStatus_WhileNoProjectIsLoaded_ShowsTheFlow()
        {
            // Clears the static project explicitly, so the result does not depend on which test
            // ran before.
            ProjectBL.SetProject(null);
            var line = new MainLineLookupData { Id = 3, Name = "ML3", Status = (int)MainLine.MainLineStatuses.Run };
            var model = new MainLineModel(line, new FieldUnit { Id = 1, Name = "FU1" }, 0);

            // The nullable flow is boxed as a plain double, and that is the type Prepare looks the
            // overload up by.
            await Prepare(model, line, (double?)12.0);

            // A running line with a flow of 12 and no project gives the number followed by a
            // space, with no unit.
            Assert.Equal("12 ", model.StatusText);
        }

        [Fact]
        public async Task RealTime_RestartedDuringAnUpdateBatch_StopsTheOldWatchdog()
        {
            // Reads the private watchdog timer field, so the timer held before the restart can be
            // compared with the one after it.
            var watchDog = typeof(RealTimeData).GetField("watchDogTimer", BindingFlags.Instance | BindingFlags.NonPublic);
            var inBatch = new ManualResetEventSlim();
            var endBatch = new ManualResetEventSlim();
            using (var realTime = new RealTimeData())
            {
                // The handler signals that a batch is running, then holds that batch open until
                // endBatch is set or 5 s pass.
                realTime.NotifyData += (s, e) => { inBatch.Set(); endBatch.Wait(5000); };
                realTime.Start();
                realTime.SubscribeNotifications(typeof(AI), new List<int> { 1 }, null, 0);
                realTime.UpdatedData(new List<DispatchData> { new DispatchData(typeof(AI), 1, new List<string> { "Value" }, new List<object> { 2.5 }) });
                // Waits until the update batch is running before taking the timer, so the restart
                // below overlaps the batch.
                Assert.True(inBatch.Wait(5000));
                var oldWatchDog = (System.Timers.Timer)watchDog.GetValue(realTime);

                // As the watchdog restarts it when the dispatcher no longer knows the client.
                var restart = Task.Run(() => realTime.Start());
                // Gives Start up to 300 ms to finish on its own. Either way the batch is released
                // next, so a Start that waits for the batch can still complete.
                await Task.WhenAny(restart, Task.Delay(300));
                endBatch.Set();
                await restart;

                // The timer taken before the restart must be stopped, and the field must now hold
                // an enabled timer.
                Assert.False(oldWatchDog.Enabled);
                Assert.True(((System.Timers.Timer)watchDog.GetValue(realTime)).Enabled);
            }
        }

        [Fact]
        public void RealTime_AfterAFailedSubscribe_SubscribesTheSameElementsAgain()
        {
            var dispatcher = new Dispatcher();
            var inputs = new List<AI> { new AI { Id = 1, Name = "Pressure" } };
            using (var realTime = new RealTimeData())
            {
                // Puts the Dispatcher class below into the private field in place of the service
                // the object would otherwise use.
                typeof(RealTimeData).GetField("dispatcherService", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(realTime, dispatcher);

                realTime.FillEntitiesData(inputs, IccEntityType.AnalogInput, null, 0);
                // The first FillEntitiesData reaches Subscribe, which throws. Waiting on Failed
                // makes sure that attempt has happened before the retries begin.
                Assert.True(dispatcher.Failed.Wait(5000));

                // The map asks for the same inputs again, as its next request does.
                SpinWait.SpinUntil(() =>
                {
                    // Each pass repeats the same request and gives it 50 ms to reach a successful
                    // Subscribe; SpinUntil gives up after 5 s.
                    realTime.FillEntitiesData(inputs, IccEntityType.AnalogInput, null, 0);
                    return dispatcher.Subscribed.Wait(50);
                }, 5000);

                // Exactly two Subscribe calls are expected: the failed first one and one
                // successful retry. The assertion fails if no retry happened or if more calls were
                // made.
                Assert.Equal(2, dispatcher.Calls);
            }
        }

        /// <summary>A dispatcher whose first Subscribe fails, as an unreachable server's does.</summary>
        private class Dispatcher : IDispatcherService
        {
            public readonly ManualResetEventSlim Failed = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Subscribed = new ManualResetEventSlim();
            public int Calls;

            /// <summary>
            /// Interlocked.Increment keeps the count exact if calls overlap. Only the first call
            /// throws; every later one sets Subscribed and returns 7.
            /// </summary>
            public ulong Subscribe(int userId, List<DispatchSubsrcibeData> items, long timeStamp)
            {
                if (Interlocked.Increment(ref Calls) == 1)
                {
                    Failed.Set();
                    throw new System.ServiceModel.CommunicationException("The dispatcher is not reachable");
                }
                Subscribed.Set();
                return 7;
            }

            public ulong SubscribeClient(int userId) => 0;
            public void UnsubscribeClient(ulong clientId) { }
            public void Unsubscribe() { }
            public bool StillAlive(ulong clientId) => true;
        }
    }
}

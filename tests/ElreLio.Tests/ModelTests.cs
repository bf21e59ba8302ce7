using System.Collections.Generic;
using System.Reflection;
using ElreLio.Models;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace ElreLio.Tests
{
    /// <summary>
    /// The site's view models, built as the controllers build them.
    /// </summary>
    public class ModelTests
    {
        [Fact]
        public void MapStart_OfAUserWithOnlyALatitude_KeepsTheProjectsLongitude()
        {
            // The user gives a latitude only, so the longitude falls back to the project's. Both
            // are written with "." as the decimal point.
            var map = new GISModel(new Project { Latitude = 32.1, Longitude = 34.8, Zoom = 12, LabelZoom = 14 }, new User { Latitude = 31.5 });

            Assert.Equal("31.5", map.LatStr);
            Assert.Equal("34.8", map.LngStr);
        }

        [Fact]
        public void SlaveChannels_AnAnalogOutputOnTheChannelOfAnInput_IsListedAsAnOutput()
        {
            var slave = new IRRInetMSlave { Id = 7, Name = "S7" };
            var fu = new FieldUnit { Id = 1, Name = "FU1" };
            var model = new IRRInetMSlaveModel(slave, fu, 0);

            // As Details calls it, with the slave's analog input and output on channel 1.
            typeof(IRRInetMSlaveModel).GetMethod("BuildIO", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, new object[] { slave,
                new List<AI> { new AI { Id = 11, Name = "Pressure", IOModuleId = 7, IOModuleChannel = 1 } },
                new List<AO> { new AO { Id = 12, Name = "Dosing", IOModuleId = 7, IOModuleChannel = 1 } }, null, null, null, null });

            Assert.Equal(11, Assert.Single(model.AIs).Value.Id);
            Assert.Equal(12, Assert.Single(model.AOs).Value.Id);
        }

        [Fact]
        public void LocalModule_OfAFieldUnitWithoutAType_TakesTheXlinkIcon()
        {
            var module = new LocalModuleModel(new IOModuleLookupData { Id = 3, Name = "M3", FieldUnitId = 1 }, new FieldUnit { Id = 1, Name = "FU1" }, 0);

            // Neither the module nor the field unit names a type.
            Assert.Equal("xl_c", module.StatusImage);
        }
    }
}

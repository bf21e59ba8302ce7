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
            var map = new GISModel(new Project { Latitude = 32.1, Longitude = 34.8, Zoom = 12, LabelZoom = 14 }, new User { Latitude = 31.5 });

            Assert.Equal("31.5", map.LatStr);
            Assert.Equal("34.8", map.LngStr);
        }
    }
}

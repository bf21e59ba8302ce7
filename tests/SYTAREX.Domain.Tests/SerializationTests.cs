/*
 * Round-trips a tracked irrigation graph through Json.NET and through XmlHelper's XML serializer.
 * It checks that back references come back as the same instances and that tracking state and
 * modified property names survive. Graph builds a group with two programs of two valves each.
 * Wrapping the graph in a ChangeTrackingCollection starts tracking, so the edit that follows marks
 * only the entity it touches. One test tracks an untracked deserialized copy instead, and the last
 * one round-trips a faults object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SYTAREX.Common;
using SYTAREX.Domain.DataClass;
using TrackableEntities;
using TrackableEntities.Client;
using Xunit;

namespace SYTAREX.Domain.Tests
{
    /// <summary>
    /// Entity graphs travel as JSON with [JsonObject(IsReference = true)]: back references and
    /// shared entities come back as one instance, with their tracking state.
    /// </summary>
    public class SerializationTests
    {
        /// <summary>
        /// Ids are group 1, programs 1 and 2, and valves p*10+v, so 11, 12, 21 and 22. Every child
        /// points back to its parent, which makes the graph cyclic.
        /// </summary>
        private static IrrigationGroup Graph()
        {
            var group = new IrrigationGroup { Id = 1, Name = "Orchard" };
            for (int p = 1; p <= 2; p++)
            {
                var program = new IrrigationProgram { Id = p, Name = "P" + p, IrrigationGroup = group };
                for (int v = 1; v <= 2; v++)
                    program.IrrigationProgramValves.Add(new IrrigationProgramValve { Id = p * 10 + v, IrrigationProgram = program, OutputId = 100 + v });
                group.IrrigationPrograms.Add(program);
            }
            return group;
        }

        [Fact]
        public void GraphWithBackReferencesRoundTripsAsOneGraph()
        {
            var group = Graph();
            // The collection itself is not kept; creating it turns on tracking for the graph, so
            // the rename below marks only program 2.
            new ChangeTrackingCollection<IrrigationGroup>(group);
            group.IrrigationPrograms[1].Name = "Renamed";

            string json = JsonConvert.SerializeObject(group);
            var copy = JsonConvert.DeserializeObject<IrrigationGroup>(json);

            // Back references are written as $ref pointers instead of repeated objects.
            Assert.Contains("\"$ref\"", json);
            Assert.Equal(new[] { 1, 2 }, copy.IrrigationPrograms.Select(p => p.Id));
            Assert.All(copy.IrrigationPrograms, p => Assert.Same(copy, p.IrrigationGroup));
            var first = copy.IrrigationPrograms[0];
            Assert.Equal(new[] { 11, 12 }, first.IrrigationProgramValves.Select(v => v.Id));
            Assert.Same(first, first.IrrigationProgramValves[0].IrrigationProgram);

            var renamed = copy.IrrigationPrograms[1];
            Assert.Equal(TrackingState.Modified, renamed.TrackingState);
            Assert.Equal(new[] { "Name" }, renamed.ModifiedProperties);
            // Program 1 was not touched, so it stays Unchanged.
            Assert.Equal(TrackingState.Unchanged, first.TrackingState);
        }

        [Fact]
        public void GraphRoundTripsThroughTheDataContractSerializer()
        {
            var group = Graph();
            new ChangeTrackingCollection<IrrigationGroup>(group);
            // Only this valve's OpenDelay changes, so the XML copy must carry Modified and that
            // one property name.
            group.IrrigationPrograms[0].IrrigationProgramValves[1].OpenDelay = 30;

            var copy = XmlHelper.DeserializeFromXML<IrrigationGroup>(XmlHelper.SerializeToXML(group));

            Assert.NotNull(copy);
            Assert.All(copy.IrrigationPrograms, p => Assert.Same(copy, p.IrrigationGroup));
            var valve = copy.IrrigationPrograms[0].IrrigationProgramValves[1];
            Assert.Same(copy.IrrigationPrograms[0], valve.IrrigationProgram);
            Assert.Equal(TrackingState.Modified, valve.TrackingState);
            Assert.Equal(new[] { "OpenDelay" }, valve.ModifiedProperties);
        }

        [Fact]
        public void DeserializedGraphCanBeTrackedAgain()
        {
            // The graph is serialized before any tracking, so the copy starts with no tracked
            // changes.
            var copy = JsonConvert.DeserializeObject<IrrigationGroup>(JsonConvert.SerializeObject(Graph()));
            new ChangeTrackingCollection<IrrigationGroup>(copy);

            copy.IrrigationPrograms[0].IrrigationProgramValves[1].OutputId = 7;
            // A new valve without an id, added to program 2's list, becomes its third entry and is
            // marked Added.
            copy.IrrigationPrograms[1].IrrigationProgramValves.Add(new IrrigationProgramValve { IrrigationProgram = copy.IrrigationPrograms[1] });

            Assert.Equal(TrackingState.Modified, copy.IrrigationPrograms[0].IrrigationProgramValves[1].TrackingState);
            Assert.Equal(TrackingState.Added, copy.IrrigationPrograms[1].IrrigationProgramValves[2].TrackingState);
            // Changes to its children leave the parent program Unchanged.
            Assert.Equal(TrackingState.Unchanged, copy.IrrigationPrograms[0].TrackingState);
        }

        [Fact]
        public void ChannelFaultsGoThroughTheDataContractSerializer()
        {
            var faults = new ChannelFaultsData { ShowSolenoid = true, ToolTip = "Solenoid" };

            var copy = XmlHelper.DeserializeFromXML<ChannelFaultsData>(XmlHelper.SerializeToXML(faults));

            Assert.NotNull(copy);
            Assert.True(copy.ShowSolenoid);
            // AnyFailure is expected to be true from ShowSolenoid alone.
            Assert.True(copy.AnyFailure);
            Assert.Equal("Solenoid", copy.ToolTip);
        }
    }
}

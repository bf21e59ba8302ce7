/*
 * Checks the entities' own change tracking once they are wrapped in a ChangeTrackingCollection,
 * which starts every entity as Unchanged. Setters then decide whether an entity becomes Modified
 * and which property names it records. The tests cover no-op assignments, excluded properties, and
 * reference swaps that keep the old reference and its key. They also cover AcceptChanges walking a
 * graph to reset states and remove Deleted rows, and how clearing a navigation property affects
 * its foreign key.
 */
using System.Collections.Generic;
using System.Linq;
using TrackableEntities;
using TrackableEntities.Client;
using TrackableEntities.Common;
using Xunit;

namespace SYTAREX.Domain.Tests
{
    /// <summary>
    /// The entities' own tracking rules, through the change-tracking collection the callers wrap
    /// them in before editing (new ChangeTrackingCollection&lt;T&gt;(list, false)).
    /// </summary>
    public class TrackingTests
    {
        /// <summary>
        /// Each valve points back to the program and starts with OpenDelay 1, so setting OpenDelay
        /// 4 later is a real change.
        /// </summary>
        private static IrrigationProgram StoredProgram(params int[] valveIds)
        {
            var program = new IrrigationProgram { Id = 7, Name = "North" };
            foreach (int id in valveIds)
                program.IrrigationProgramValves.Add(new IrrigationProgramValve { Id = id, IrrigationProgram = program, OpenDelay = 1 });
            return program;
        }

        [Fact]
        public void EditOfAWrappedEntityMarksItModifiedWithTheProperty()
        {
            var program = StoredProgram();
            // The collection is built only for its side effect of turning on tracking; the program
            // starts Unchanged.
            new ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram> { program }, false);
            Assert.Equal(TrackingState.Unchanged, program.TrackingState);

            // Assigning the value Name already holds leaves the state Unchanged, so setters
            // compare before marking.
            program.Name = "North";
            Assert.Equal(TrackingState.Unchanged, program.TrackingState);

            // Two changes to Name record it only once in ModifiedProperties.
            program.Name = "South";
            program.Name = "East";
            Assert.Equal(TrackingState.Modified, program.TrackingState);
            Assert.Equal(new[] { "Name" }, program.ModifiedProperties);
        }

        [Fact]
        public void ExcludedPropertiesDoNotMarkTheEntity()
        {
            var ai = new AI { Id = 3 };
            new ChangeTrackingCollection<AI>(ai);

            // Setting IOSample, and a property inside it, leaves the AI Unchanged, while Name, set
            // next, marks it Modified and is the only recorded name.
            ai.IOSample = new IOSample();
            ai.IOSample.Hysteresis = 2.5;
            Assert.Equal(TrackingState.Unchanged, ai.TrackingState);

            ai.Name = "Pressure";
            Assert.Equal(TrackingState.Modified, ai.TrackingState);
            Assert.Equal(new[] { "Name" }, ai.ModifiedProperties);
        }

        [Fact]
        public void ReferenceChangesMarkTheOwnerAndTheReferencedEntity()
        {
            var logger = new AIDataLogger { AI_Id = 5 };
            var ai = new AI { Id = 3, DataLogger = logger };
            new ChangeTrackingCollection<AI>(ai);

            // An edit inside the referenced logger marks the logger Modified with its property,
            // and marks the owning AI Modified too, but with no property names of its own.
            logger.ValueChange = 0.5;
            Assert.Equal(TrackingState.Modified, logger.TrackingState);
            Assert.Equal(new[] { "ValueChange" }, logger.ModifiedProperties);
            Assert.Equal(TrackingState.Modified, ai.TrackingState);
            Assert.Empty(ai.ModifiedProperties);

            var other = new AIDataLogger { AI_Id = 6 };
            // Swapping the reference records DataLogger on the AI. The old logger and its AI_Id
            // (5) are kept under DeletedReferences and DeletedReferencesKey.
            ai.DataLogger = other;
            Assert.Equal(new[] { "DataLogger" }, ai.ModifiedProperties);
            Assert.Same(logger, ai.DeletedReferences["DataLogger"]);
            Assert.Equal(5, ai.DeletedReferencesKey["DataLogger"]);
        }

        [Fact]
        public void AcceptChangesResetsTheGraphAndDropsDeletedRows()
        {
            var program = StoredProgram(1, 2);
            new ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram> { program }, false);
            program.Name = "South";
            program.IrrigationProgramValves[0].OpenDelay = 4;
            // Callers also mark rows Deleted in place and send them with the graph.
            program.IrrigationProgramValves[1].TrackingState = TrackingState.Deleted;
            // AcceptChanges keeps the added valve (Id 3) and removes valve 2, marked Deleted,
            // giving ids 1 and 3.
            program.IrrigationProgramValves.Add(new IrrigationProgramValve { Id = 3, IrrigationProgram = program });

            program.AcceptChanges();

            Assert.Equal(TrackingState.Unchanged, program.TrackingState);
            Assert.Empty(program.ModifiedProperties);
            Assert.Equal(new[] { 1, 3 }, program.IrrigationProgramValves.Select(v => v.Id));
            Assert.All(program.IrrigationProgramValves, v => Assert.Equal(TrackingState.Unchanged, v.TrackingState));
            Assert.Empty(program.IrrigationProgramValves.GetChanges());

            // Tracking stays on after AcceptChanges, so a later edit marks the valve Modified
            // again.
            program.IrrigationProgramValves[0].CloseDelay = 2;
            Assert.Equal(TrackingState.Modified, program.IrrigationProgramValves[0].TrackingState);
        }

        [Fact]
        public void AcceptChangesReachesEveryLevelOfATreeOfOneType()
        {
            // No collection wraps this tree, yet AcceptChanges on the root reaches two levels
            // down: it removes the Deleted domain 4 and resets the Modified domain 3.
            var root = new OperationalDomain { Id = 1 };
            var area = new OperationalDomain { Id = 2, Parent = root };
            root.OperationalDomainChildren.Add(area);
            var kept = new OperationalDomain { Id = 3, Parent = area, TrackingState = TrackingState.Modified };
            var gone = new OperationalDomain { Id = 4, Parent = area, TrackingState = TrackingState.Deleted };
            area.OperationalDomainChildren.Add(kept);
            area.OperationalDomainChildren.Add(gone);

            root.AcceptChanges();

            Assert.Equal(new[] { 3 }, area.OperationalDomainChildren.Select(d => d.Id));
            Assert.Equal(TrackingState.Unchanged, kept.TrackingState);
        }

        [Fact]
        public void ClearingTheParentAreaLeavesNoParentKey()
        {
            // Setting Parent fills OperationalDomainId from the parent's Id (1), and clearing it
            // sets the key to null.
            var area = new OperationalDomain { Id = 2, Parent = new OperationalDomain { Id = 1 } };
            Assert.Equal(1, area.OperationalDomainId);

            area.Parent = null;

            Assert.Null(area.OperationalDomainId);
        }

        [Fact]
        public void ClearingTheUserBeforeASaveKeepsTheUserKey()
        {
            var user = new User { Id = 12 };
            var userEvent = new UserGetEvent { Id = 4, User = user };
            var role = new UserRoleDomain { Id = 5, User = user };
            new ChangeTrackingCollection<UserGetEvent>(userEvent);

            // Clearing User on an event or a role keeps UserId at 12, unlike clearing Parent
            // above. UserId is not recorded as modified on the tracked event.
            userEvent.User = null;
            role.User = null;

            Assert.Equal(12, userEvent.UserId);
            Assert.Equal(12, role.UserId);
            Assert.DoesNotContain("UserId", userEvent.ModifiedProperties);
        }
    }
}

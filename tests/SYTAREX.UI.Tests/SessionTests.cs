/*
 * Exercises Session, which tracks changes in the ObservableCollections of MainLine registered with
 * it. Loaded builds a list of stored lines with the given ids and registers it, so the session
 * sees later edits, adds and removes made on the list. The tests check how TrackingState, IsDirty,
 * IsValid and GetModifiedEntities respond. They also check how SuspendUpdates and ResumeUpdates
 * mask changes, and what the save sequence in CollectForSave and AfterSave leaves behind.
 * FakeValidation gives an IValidation with a fixed IsValid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.UI.Application.Foundation;
using TrackableEntities;
using Xunit;

namespace SYTAREX.UI.Tests
{
    /// <summary>
    /// The unit of work a list/item form (BaseController) keeps over its entities: what an edit, an
    /// add and a delete leave for the save, and what a save leaves behind.
    /// </summary>
    public class SessionTests
    {
        private static ObservableCollection<MainLine> Loaded(Session session, params int[] ids)
        {
            var list = new ObservableCollection<MainLine>();
            foreach (int id in ids)
                list.Add(new MainLine { Id = id, Name = "Line " + id });
            // The lines exist before RegisterEntities is called, so they start as Unchanged. Only
            // entities added to the list afterwards are treated as new.
            session.RegisterEntities(list);
            return list;
        }

        [Fact]
        public void AnEditMarksTheEntityModifiedAndTheSessionDirty()
        {
            var session = new Session();
            var list = Loaded(session, 1, 2);
            int dirtyChanges = 0;
            session.IsDirtyChanged += (s, e) => dirtyChanges++;

            list[1].Name = "North";
            list[1].Description = "main";

            Assert.True(session.IsDirty);
            // Two property edits raise IsDirtyChanged once, because the session goes from clean to
            // dirty only once. ModifiedProperties keeps both names in the order they were edited.
            Assert.Equal(1, dirtyChanges);
            Assert.Equal(TrackingState.Modified, list[1].TrackingState);
            Assert.Equal(new[] { "Name", "Description" }, list[1].ModifiedProperties);
            Assert.Equal(new[] { list[1] }, session.GetModifiedEntities<MainLine>());
            Assert.Equal(TrackingState.Unchanged, list[0].TrackingState);
        }

        [Fact]
        public void LoadsAndServerPushesWhileSuspendedAndValidationResultsAreNoEdits()
        {
            var session = new Session();
            var list = Loaded(session, 1);

            session.SuspendUpdates();
            list[0].Name = "From server";
            list.Add(new MainLine { Id = 2 });
            session.ResumeUpdates();
            session.ResumeUpdates();
            // Setting Validation is not an edit in itself. Even a failing validation leaves the
            // line Unchanged and the session clean.
            list[0].Validation = new FakeValidation(false);

            Assert.False(session.IsDirty);
            Assert.Equal(TrackingState.Unchanged, list[0].TrackingState);
            Assert.Equal(TrackingState.Unchanged, list[1].TrackingState);
            Assert.Empty(session.GetModifiedEntities<MainLine>());
            // One suspend is undone by one resume, however often resume is called.
            session.SuspendUpdates();
            list[1].Name = "held";
            Assert.False(session.IsDirty);
        }

        [Fact]
        public void AnAddedItemIsMarkedAddedAndInitialisedAndARefusedOneLeavesTheList()
        {
            var session = new Session();
            var list = Loaded(session, 1);
            // The handler runs for each entity added to a registered list. Setting Cancel takes
            // that entity out again, which is why the count below is 2.
            session.InitializeNewEntity += (s, e) =>
            {
                var line = (MainLine)e.Entity;
                if (line.Name == "refused")
                    e.Cancel = true;
                else
                    line.Description = "initialised";
            };

            var added = new MainLine { Name = "new" };
            list.Add(added);
            list.Add(new MainLine { Name = "refused" });

            Assert.Equal(TrackingState.Added, added.TrackingState);
            Assert.Equal("initialised", added.Description);
            // The accepted new line keeps Id 0 until it is saved. Only this line is in the list
            // and in GetModifiedEntities.
            Assert.Equal(new[] { 1, 0 }, new[] { list[0].Id, list[1].Id });
            Assert.Equal(2, list.Count);
            Assert.True(session.IsDirty);
            Assert.Equal(new[] { added }, session.GetModifiedEntities<MainLine>());
        }

        [Fact]
        public void ADeletedStoredEntityWaitsForTheSaveAndANewOneIsDropped()
        {
            var session = new Session();
            var list = Loaded(session, 1, 2);
            var stored = list[0];
            var fresh = new MainLine { Name = "new" };
            list.Add(fresh);

            // Removing an entity that was added in this session simply drops it. Nothing is left
            // to save, so the session is clean again.
            list.Remove(fresh);
            Assert.False(session.IsDirty);

            // Removing a stored entity instead marks it Deleted and leaves the session dirty until
            // a save.
            list.Remove(stored);
            Assert.Equal(TrackingState.Deleted, stored.TrackingState);
            Assert.True(session.IsDirty);
            // Only a save takes the deleted ones in; a failed save keeps them for the next one.
            Assert.Empty(session.GetModifiedEntities<MainLine>());
            Assert.Equal(new[] { stored }, CollectForSave(session));
            Assert.True(session.IsDirty);
            Assert.Empty(session.GetModifiedEntities<MainLine>());
            Assert.DoesNotContain(stored, list);

            var modified = CollectForSave(session);
            Assert.Equal(new[] { stored }, modified);
            session.SuspendUpdates();
            // AfterSave is wrapped in a suspend like the rest of the save. With the deleted line
            // among the saved ones, the session ends clean and a further collection finds nothing.
            session.AfterSave(list, modified, new List<MainLine> { stored }, null);
            session.ResumeUpdates();
            Assert.False(session.IsDirty);
            Assert.Empty(CollectForSave(session));
        }

        // What BaseController.OnSaveEntities does around the server call.
        private static List<MainLine> CollectForSave(Session session)
        {
            // The order of these calls matters. RestoreDeletedEntities brings pending deletions
            // back so GetModifiedEntities includes them, since without it they are left out, as
            // the empty result before the first collection shows. RemoveDeletedEntities then takes
            // them out of the list again. All three calls run under one suspend.
            session.SuspendUpdates();
            session.RestoreDeletedEntities<MainLine>();
            var modified = session.GetModifiedEntities<MainLine>();
            session.RemoveDeletedEntities<MainLine>();
            session.ResumeUpdates();
            return modified;
        }

        [Fact]
        public void AfterSaveTheSavedCopiesTakeTheirPlacesAndTheSessionIsClean()
        {
            var session = new Session();
            var list = Loaded(session, 1, 2);
            list[1].Name = "edited";
            var added = new MainLine { Name = "new" };
            list.Add(added);
            var modified = session.GetModifiedEntities<MainLine>();
            var saved = new List<MainLine> { new MainLine { Id = 2, Name = "edited" }, new MainLine { Id = 3, Name = "new" } };
            var old = list[1];

            // Each saved copy takes the place of its modified entity. Id 2 replaces list[1], and
            // the new Id 3 replaces the added line at list[2]. The copy that replaced added is
            // returned as the current entity.
            var current = session.AfterSave(list, modified, saved, added);

            Assert.Same(saved[1], current);
            Assert.Same(saved[0], list[1]);
            Assert.Same(saved[1], list[2]);
            Assert.False(session.IsDirty);
            Assert.Equal(TrackingState.Unchanged, saved[0].TrackingState);
            // The replaced copy is no longer watched, so editing it leaves the session clean.
            // Editing the saved copy now in the list makes the session dirty.
            old.Name = "stale copy";
            Assert.False(session.IsDirty);
            list[2].Name = "again";
            Assert.True(session.IsDirty);
        }

        [Fact]
        public void OnlyAChangedEntityThatFailsItsValidationMakesTheSessionInvalid()
        {
            var session = new Session();
            var list = Loaded(session, 1, 2);
            // A failing validation on an Unchanged entity does not count. IsValid turns false only
            // once that entity is edited.
            list[0].Validation = new FakeValidation(false);
            Assert.True(session.IsValid);

            list[1].Validation = new FakeValidation(true);
            list[1].Name = "edited";
            Assert.True(session.IsValid);

            list[0].Name = "edited too";
            Assert.False(session.IsValid);
        }

        /// <summary>
        /// Implements IValidation with a fixed IsValid and empty error and translation maps.
        /// CheckValidity and SetModel complete at once without doing anything.
        /// </summary>
        private class FakeValidation : IValidation
        {
            public FakeValidation(bool isValid)
            {
                IsValid = isValid;
            }

            public bool IsValid { get; }
            public Dictionary<string, List<string>> ErrorValidationList => new Dictionary<string, List<string>>();
            public Dictionary<string, string> PropertyTranslation => new Dictionary<string, string>();
            public IValidatedModel Model => null;
            public Task CheckValidity() => Task.CompletedTask;
            public Task SetModel(IValidatedModel model, bool withCheck = true) => Task.CompletedTask;
            public string GetPropertyName(string property) => property;
        }
    }
}

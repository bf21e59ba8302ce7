/*
 * Checks that OwnerItemsHandler links a picked lookup item only to the entity that is current at
 * that moment. After switching from a saved MainLine with Id 7 to an unsaved one with Id 0, adding
 * item 3 must not give it owner 7.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.UI.Application.Foundation;
using Xunit;

namespace SYTAREX.UI.Tests
{
    /// <summary>
    /// The links a list form (BaseListViewModel) keeps between lookup items and the entity being
    /// edited, made through OwnerItemsHandler.
    /// </summary>
    public class OwnerItemsHandlerTests
    {
        [Fact]
        public void AnItemPickedForAnUnsavedEntityIsNotLinkedToTheEntitySelectedBefore()
        {
            var handler = new OwnerItemsHandler<MainLine>(null, IccEntityType.MainLine);
            handler.ResetOwnerItems(null);
            var saved = new MainLine { Id = 7, Name = "Line 7" };
            var unsaved = new MainLine { Name = "New line" };
            handler.Entities = new ObservableCollection<MainLine> { saved, unsaved };
            var item = new LookupData { Id = 3, Name = "Valve 3" };
            handler.SetOwnerItemsList(IccEntityType.DigitalOutput, new List<LookupData> { item });

            // Selecting the saved line first is what sets up the case. The switch to the unsaved
            // line must bring CurrentEntityId to 0 rather than keep 7.
            handler.SetCurrentEntity(saved);
            handler.SetCurrentEntity(unsaved);
            handler.AddOwnerItem(IccEntityType.DigitalOutput, 3);

            Assert.Equal(0, handler.CurrentEntityId);
            Assert.NotEqual(7, item.OwnerId);
        }
    }
}

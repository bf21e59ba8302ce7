/*
 * Sends server pushes through a DispatcherController and checks what the registered listeners
 * receive. Listener implements IDispatcherNotifier. It records each batch handed to
 * UpdateDataFromServerTask and sets an event, so the test can wait for delivery that arrives after
 * UpdatedData returns. Push builds a one-item list holding a MainLine id, one property name and
 * one value. The single test registers the listeners, sends two pushes and waits. It then checks
 * batching, removal and shutdown, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SYTAREX.Domain;
using SYTAREX.Service;
using SYTAREX.UI.Application.Foundation;
using Xunit;

namespace SYTAREX.UI.Tests
{
    /// <summary>
    /// The server's pushes (IDispatcherCallback.UpdatedData) on their way to the forms that
    /// registered with the dispatcher.
    /// </summary>
    public class DispatcherTests
    {
        private class Listener : IDispatcherNotifier
        {
            public readonly List<List<DispatchData>> Batches = new List<List<DispatchData>>();
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();

            /// <summary>
            /// Left empty because the test looks only at the pushed data.
            /// </summary>
            public void ReSubscribeNotifications()
            {
            }

            public void UpdateDataFromServerTask(List<DispatchData> data)
            {
                // Delivery may come from another thread, so the list is locked while a batch is
                // added. The event is set only afterwards, so a waiter always finds the batch
                // already in the list.
                lock (Batches)
                    Batches.Add(data);
                Received.Set();
            }
        }

        private static List<DispatchData> Push(int id, string property, object value)
        {
            return new List<DispatchData> { new DispatchData(typeof(MainLine), id, new List<string> { property }, new List<object> { value }) };
        }

        [Fact]
        public void PushesInQuickSuccessionReachEveryListenerAsOneBatch()
        {
            var dispatcher = new DispatcherController();
            var first = new Listener();
            var second = new Listener();
            dispatcher.AddController(first);
            dispatcher.AddController(second);
            // Registering first a second time is part of the case. Each listener must still get
            // exactly one batch, so the duplicate must not double the delivery.
            dispatcher.AddController(first);

            dispatcher.UpdatedData(Push(1, "Name", "North"));
            dispatcher.UpdatedData(Push(2, "Status", 3));

            Assert.True(first.Received.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(second.Received.Wait(TimeSpan.FromSeconds(10)));
            // The pause gives a late second batch time to arrive. Without it, the single-batch
            // check could pass before that batch shows up.
            Thread.Sleep(300);
            foreach (var listener in new[] { first, second })
            {
                var batch = Assert.Single(listener.Batches);
                // Both pushes must be in the one batch, ids 1 then 2, so the concatenated values
                // read North then 3.
                Assert.Equal(new[] { 1, 2 }, batch.Select(d => d.Id));
                Assert.Equal(new object[] { "North", 3 }, batch.SelectMany(d => d.Values));
            }

            // A listener that has left hears nothing more, and neither does anyone after shutdown.
            Assert.Equal(1, dispatcher.Remove(second));
            dispatcher.UpdatedData(Push(3, "Name", "South"));
            // first gets a second batch carrying id 3, while second, already removed, keeps its
            // single batch.
            Assert.True(SpinWait.SpinUntil(() => first.Batches.Count == 2, TimeSpan.FromSeconds(10)));
            // Once ShutingDown is set, push 4 must reach nobody, so first's count is still 2 after
            // the pause.
            dispatcher.ShutingDown = true;
            dispatcher.UpdatedData(Push(4, "Name", "West"));
            Thread.Sleep(300);
            Assert.Equal(2, first.Batches.Count);
            Assert.Single(second.Batches);
        }
    }
}

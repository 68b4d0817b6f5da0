/*
 * Checks three utilities: FilterClassUtility's condition result event, AlertSchedular's delayed
 * close event and ZeusQueue's named queues. Each test subscribes to static events only for its own
 * span. It removes its handler and resets FilterCondition in finally, so later tests see neither
 * the handler nor the condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace AlertsSystem.Tests
{
    public class FilterClassUtilityTests
    {
        [Fact]
        public void CheckConditionRaisesTheResultOnlyWhenAConditionIsSet()
        {
            var raised = new List<(object, bool)>();
            NewUpdateRecived handler = (objAlertType, result) => raised.Add((objAlertType, result));
            FilterClassUtility.newFilterResultEvent += handler;
            try
            {
                var above = ZestFolder.Update("NIFTY", 105);
                var below = ZestFolder.Update("NIFTY", 99);
                // With FilterCondition unset, CheckCondition raises nothing even for a price that
                // would pass.
                FilterClassUtility.CheckCondition(new object[] { above });
                Assert.Empty(raised);

                FilterClassUtility.FilterCondition = "#LTP#~>~100";
                // With the condition set, each call raises once with the update itself and the
                // result, in call order: 105 gives true and 99 gives false.
                FilterClassUtility.CheckCondition(new object[] { above });
                FilterClassUtility.CheckCondition(new object[] { below });
                Assert.Equal(new List<(object, bool)> { (above, true), (below, false) }, raised);
            }
            finally
            {
                FilterClassUtility.newFilterResultEvent -= handler;
                // Setting the condition back to null restores the no-condition behaviour for other
                // tests.
                FilterClassUtility.FilterCondition = null;
            }
        }
    }

    public class AlertSchedularTests
    {
        /// <summary>
        /// The close event should come once, about ten seconds after AlertInvoked, and carry the
        /// four arguments unchanged.
        /// </summary>
        [Fact]
        public void AlertInvokedRaisesCloseAlertOnceTenSecondsLater()
        {
            var raised = new List<object[]>();
            var first = new ManualResetEventSlim();
            var alert = new Alerts { Name = "Above100" };
            CloseAlert handler = (ObjData, objDictOldValue, objAlert, strInvokedType) =>
            {
                lock (raised) raised.Add(new object[] { ObjData, objDictOldValue, objAlert, strInvokedType });
                first.Set();
            };
            AlertSchedular.CloseAlertEvent += handler;
            try
            {
                var watch = Stopwatch.StartNew();
                new AlertSchedular().AlertInvoked("data", "old", alert, "grid");
                Assert.True(first.Wait(TimeSpan.FromSeconds(30)));
                // The lower bound of 9.5 seconds leaves room for timer slack around the ten-second
                // delay.
                Assert.InRange(watch.Elapsed.TotalSeconds, 9.5, 30);
                Thread.Sleep(TimeSpan.FromSeconds(11)); // past where a second tick would come
                // Exactly one raise means the timer does not tick again after the first close.
                lock (raised) Assert.Equal(new object[] { "data", "old", alert, "grid" }, Assert.Single(raised));
            }
            finally
            {
                AlertSchedular.CloseAlertEvent -= handler;
            }
        }
    }

    public class ZeusQueueTests
    {
        [Fact]
        public void CreateQueueKeepsOneQueueAName()
        {
            // Names are trimmed, so " orders " and "orders" give the same queue, and the second
            // call's flag creates nothing new.
            var queue = ZeusQueue.CreateQueue(" orders ", true);
            Assert.Same(queue, ZeusQueue.CreateQueue("orders", false));
            Assert.Same(queue, ZeusQueue.GetQueueObject("orders"));
            // A blank name yields null and no queue.
            Assert.Null(ZeusQueue.CreateQueue("  ", false));
            ZeusQueue.RemoveQueue("orders");
            // After RemoveQueue, the name no longer finds the queue.
            Assert.Null(ZeusQueue.GetQueueObject("orders"));
        }

        /// <summary>
        /// The same checks run on a plain queue and on a synchronized queue.
        /// </summary>
        [Theory]
        [InlineData("plain", false)]
        [InlineData("synchronized", true)]
        public void EnqueueRaisesEnqueueEventOnTheCreatedQueue(string name, bool synchronized)
        {
            var queue = ZeusQueue.CreateQueue(name, synchronized);
            int raised = 0;
            queue.enqueueEvent += () => raised++;
            queue.Enqueue("tick");
            // The event has already fired when Enqueue returns, once for each item.
            Assert.Equal(1, raised);
            Assert.Equal("tick", queue.Dequeue());
        }

        [Fact]
        public async Task WaitOneReturnsOnceAnotherThreadSetsTheLock()
        {
            var queue = ZeusQueue.CreateQueue("prices", false);
            var waiting = Task.Run(() => queue.WaitOne());
            // WaitOne still blocks after 200 ms, because the lock has not been set yet.
            Assert.NotSame(waiting, await Task.WhenAny(waiting, Task.Delay(200)));
            queue.ZeusQueueLockSet();
            Assert.True(await waiting.WaitAsync(TimeSpan.FromSeconds(5)));

            // After a reset, a new WaitOne blocks again until the next set.
            queue.ZeusQueueLockReset();
            waiting = Task.Run(() => queue.WaitOne());
            Assert.NotSame(waiting, await Task.WhenAny(waiting, Task.Delay(200)));
            queue.ZeusQueueLockSet();
            Assert.True(await waiting.WaitAsync(TimeSpan.FromSeconds(5)));
        }
    }
}

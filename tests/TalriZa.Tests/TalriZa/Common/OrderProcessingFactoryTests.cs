using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Ellemex.TalriZa.Threads;
using global::TalriZa.Common;
using Xunit;

namespace TalriZa.Tests.TalriZa.Common
{
    /// <summary>
    /// The background orders of the restore source page, the cloud account and the phone backup
    /// (load backup information, then the data; sign in, then refresh): the items of an order run
    /// one after another on a worker, and the order completes with the last item's result.
    /// </summary>
    public class OrderProcessingFactoryTests
    {
        private static OrderItem Item(List<string> log, string name, ResultCode code)
        {
            return new OrderItem(new Func<TalriZaResult>(() =>
            {
                lock (log)
                {
                    log.Add(name);
                }
                return new TalriZaResult(code);
            }));
        }

        private static PipelineOrder Order(string name, params IOrderItem[] items)
        {
            return new PipelineOrder(name) { OrderItems = new Collection<IOrderItem>(items) };
        }

        private static ManualResetEvent WhenCompleted(IPipelineOrder order, List<TalriZaResult> results)
        {
            ManualResetEvent completed = new ManualResetEvent(false);
            order.Completed += (sender, e) =>
            {
                results.Add(e.Result);
                completed.Set();
            };
            return completed;
        }

        [Fact]
        public void ItemsRunInTurnAndTheOrderCompletesWithTheLastResult()
        {
            using (OrderProcessingFactory factory = new OrderProcessingFactory(2, 1))
            {
                Assert.True(factory.StartOrderProcessing());
                List<string> log = new List<string>();
                List<TalriZaResult> results = new List<TalriZaResult>();
                PipelineOrder order = Order("LoadBackup", Item(log, "information", ResultCode.OK), Item(log, "data", ResultCode.WithWarning));
                ManualResetEvent completed = WhenCompleted(order, results);

                factory.BookAnOrder(order);

                Assert.True(completed.WaitOne(5000));
                Assert.Equal(new[] { "information", "data" }, log);
                Assert.Equal(ResultCode.WithWarning, results[0].Code);
            }
        }

        [Fact]
        public void AFailedItemEndsItsOrderUnlessItsHandlerLetsItGoOn()
        {
            using (OrderProcessingFactory factory = new OrderProcessingFactory(1, 1))
            {
                factory.StartOrderProcessing();
                List<string> log = new List<string>();
                List<TalriZaResult> results = new List<TalriZaResult>();
                PipelineOrder failing = Order("Failing", Item(log, "failing step", ResultCode.Failed), Item(log, "skipped step", ResultCode.OK));
                OrderItem handled = Item(log, "handled failure", ResultCode.Failed);
                handled.Completed += (sender, e) =>
                {
                    e.Handled = true;
                    e.CanContinue = true;
                };
                PipelineOrder goingOn = Order("GoingOn", handled, Item(log, "next step", ResultCode.OK));
                ManualResetEvent failingCompleted = WhenCompleted(failing, results);
                ManualResetEvent goingOnCompleted = WhenCompleted(goingOn, results);

                factory.BookAnOrder(failing);
                factory.BookAnOrder(goingOn);

                Assert.True(failingCompleted.WaitOne(5000) && goingOnCompleted.WaitOne(5000));
                Assert.Equal(new[] { "failing step", "handled failure", "next step" }, log);
                Assert.Equal(new[] { ResultCode.Failed, ResultCode.OK }, new[] { results[0].Code, results[1].Code });
            }
        }

        [Fact]
        public void CancelAbortsTheRunningItemAndDropsTheWaitingOrders()
        {
            using (OrderProcessingFactory factory = new OrderProcessingFactory(1, 1))
            {
                factory.StartOrderProcessing();
                List<string> log = new List<string>();
                List<TalriZaResult> results = new List<TalriZaResult>();
                ManualResetEvent started = new ManualResetEvent(false);
                ManualResetEvent aborted = new ManualResetEvent(false);
                OrderItem longStep = new OrderItem(new Func<TalriZaResult>(() =>
                {
                    started.Set();
                    aborted.WaitOne(5000);
                    return new TalriZaResult(ResultCode.OK);
                }));
                longStep.Abort += (sender, e) => aborted.Set();
                PipelineOrder running = Order("Running", longStep, Item(log, "after the long step", ResultCode.OK));
                PipelineOrder waiting = Order("Waiting", Item(log, "waiting order", ResultCode.OK));
                WhenCompleted(running, results);
                WhenCompleted(waiting, results);
                factory.BookAnOrder(running);
                factory.BookAnOrder(waiting);
                Assert.True(started.WaitOne(5000));

                factory.CancelAllOrders(null);

                Assert.True(aborted.WaitOne(5000));
                PipelineOrder next = Order("Next", Item(log, "next order", ResultCode.OK));
                ManualResetEvent nextCompleted = WhenCompleted(next, results);
                factory.BookAnOrder(next);
                Assert.True(nextCompleted.WaitOne(5000));
                Assert.Equal(new[] { "next order" }, log);
                Assert.Single(results);
            }
        }
    }
}

/*
 * xUnit creates a new instance for each test, so every test gets a fresh queue and fresh lists.
 * The OnMessageArrive handler records each message and the thread it ran on. Each test enqueues,
 * polls with WaitFor until enough messages have arrived, then asserts on what was delivered and on
 * which thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MELNORA;
using Xunit;

namespace Tests
{
    public class AMessageQueueTests
    {
        private readonly AMessageQueue queue = new AMessageQueue();
        private readonly List<object> received = new List<object>();
        private readonly List<int> listenerThreads = new List<int>();

        public AMessageQueueTests()
        {
            queue.OnMessageArrive += (sender, message) =>
            {
                // The listener runs on another thread, so the lists are locked while the test
                // thread counts them.
                lock (received)
                {
                    received.Add(message);
                    listenerThreads.Add(Thread.CurrentThread.ManagedThreadId);
                }
            };
        }

        private void WaitFor(int count)
        {
            // Polls up to 500 × 10 ms = 5 s for the expected count, then waits 50 ms more so extra
            // or unexpected deliveries would also be caught.
            for (int i = 0; i < 500 && ReceivedCount() < count; i++) Thread.Sleep(10);
            Thread.Sleep(50);
        }

        private int ReceivedCount()
        {
            lock (received) return received.Count;
        }

        [Fact]
        public void MessagesFromSeveralThreadsReachTheListenerOnceEachInOrderOnAnotherThread()
        {
            List<int> producerThreads = new List<int> { Thread.CurrentThread.ManagedThreadId };
            Thread[] producers = Enumerable.Range(0, 4).Select(p => new Thread(() =>
            {
                lock (producerThreads) producerThreads.Add(Thread.CurrentThread.ManagedThreadId);
                // The thousands digit encodes the producer. Producer 2's seventh message (i = 6)
                // is 2006, and 2006 / 1000 gives back 2.
                for (int i = 0; i < 100; i++) queue.Enqueue(p * 1000 + i);
            })).ToArray();
            foreach (Thread producer in producers) producer.Start();
            foreach (Thread producer in producers) producer.Join();
            WaitFor(400);

            List<int> numbers = received.Cast<int>().ToList();
            Assert.Equal(400, numbers.Count);
            Assert.Equal(400, numbers.Distinct().Count());
            for (int p = 0; p < 4; p++)
            {
                List<int> fromOne = numbers.Where(n => n / 1000 == p).ToList();
                // Each producer's messages must arrive in the order it sent them; how producers
                // interleave is not checked.
                Assert.Equal(fromOne.OrderBy(n => n), fromOne);
            }
            // No delivery may run on the test thread or on any producer thread.
            Assert.DoesNotContain(listenerThreads, producerThreads.Contains);
        }

        [Fact]
        public void AMessageEnqueuedAfterTheQueueRanEmptyIsStillDelivered()
        {
            queue.Enqueue("first");
            WaitFor(1);
            // The second message is enqueued only after the first was delivered, that is, after
            // the queue had run empty.
            queue.Enqueue("second");
            WaitFor(2);

            Assert.Equal(new object[] { "first", "second" }, received);
        }

        [Fact]
        public void ANullIsNotPassedOn()
        {
            // After one delivery, the extra 50 ms in WaitFor gives a wrongly delivered null time
            // to show up in the list.
            queue.Enqueue(null);
            queue.Enqueue("after");
            WaitFor(1);

            Assert.Equal(new object[] { "after" }, received);
        }
    }
}

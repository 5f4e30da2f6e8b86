/*
 * Checks the generic priority queue: the lowest priority comes out first, and a repeated item adds
 * no entry. Peek returns without removing, and Dequeue on an empty queue throws.
 */
using Xunit;

namespace RalveZa.Tests
{
    public class PriorityQueueTests
    {
        [Fact]
        public void DequeuesLowestPriorityFirstAndIgnoresDuplicates()
        {
            var queue = new PriorityQueue<string>();
            queue.Enqueue("far", 9);
            queue.Enqueue("near", 1);
            queue.Enqueue("mid", 4);
            // Count stays 3 after this. Because "near" is lowest at either 1 or 0, the test can't
            // tell whether its priority changed.
            queue.Enqueue("near", 0);

            Assert.Equal(3, queue.Count);
            Assert.Equal("near", queue.Dequeue());
            Assert.Equal("mid", queue.Peek());
            Assert.Equal("mid", queue.Dequeue());
            Assert.Equal("far", queue.Dequeue());
            Assert.True(queue.IsEmpty);
            Assert.Throws<System.Exception>(() => queue.Dequeue());
        }
    }
}

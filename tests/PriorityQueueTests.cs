/*
 * Checks a min-priority queue of elements keyed by float priority: dequeues come out in ascending
 * priority, Peek and Dequeue throw once it is empty, and DequeueBefore removes the root into its
 * ref argument only when the root's priority is not above the bound, leaving the argument alone
 * otherwise.
 */
using System;
using Xunit;

public class PriorityQueueTests {
    [Fact]
    public void DequeuesSmallestFirstAcrossGrowth() {
        var q = new PriorityQueue<int, float>();
        // Each element is its own priority, so the sorted array is the expected dequeue order,
        // duplicate 5 included.
        int[] order = { 7, 3, 19, 0, 12, 5, 5, 17, 1, 14, 9, 2, 18, 6, 11, 4, 16, 8, 10, 13, 15 };
        foreach (int i in order) q.Enqueue(i, i);
        Array.Sort(order);
        foreach (int i in order) Assert.Equal(i, q.Dequeue());
    }

    [Fact]
    public void PeekAndDequeueThrowWhenEmpty() {
        var q = new PriorityQueue<int, float>();
        q.Enqueue(1, 1);
        q.Dequeue();
        Assert.ThrowsAny<Exception>(() => q.Peek());
        Assert.ThrowsAny<Exception>(() => q.Dequeue());
    }

    [Fact]
    public void DequeueBeforeTakesTheRootOnlyWhenItIsDue() {
        var q = new PriorityQueue<string, float>();
        string elem = "untouched";
        Assert.False(q.DequeueBefore(10, ref elem));
        q.Enqueue("later", 3);
        q.Enqueue("root", 2);
        Assert.False(q.DequeueBefore(1.5f, ref elem));
        Assert.Equal("untouched", elem);
        Assert.True(q.DequeueBefore(2, ref elem));
        Assert.Equal("root", elem);
        Assert.Equal("later", q.Peek());
    }
}

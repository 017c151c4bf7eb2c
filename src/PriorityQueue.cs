/*
 * Keeps elements in a binary min-heap stored in a growable array, so the smallest ordering sits at
 * index 0. Enqueue appends and sifts up. Dequeue moves the last entry to the root and sifts down.
 * DequeueBefore pops the root only when its ordering does not exceed a given bound. Enumeration,
 * copying and SyncRoot throw NotSupportedException.
 */
using System;
using System.Collections;

public class PriorityQueue<E, O> : IEnumerable, ICollection where O : IComparable<O> {
    private struct PQElem {
        public E element;
        public O ordering;
    };
    /// <summary>
    /// Slots 0 to Count-1 form the heap: the parent of slot n is at (n-1)/2 and its children are at
    /// 2n+1 and 2n+2.
    /// </summary>
    private PQElem[] data;
    public PriorityQueue() : this(8) { }
    public PriorityQueue(int count) {
        data = new PQElem[count];
    }
    public int Count { get; private set; }
    public void Enqueue(E element, O ordering) {
        // A full array doubles in size; for example, the default 8 grows to 16 on the ninth
        // insert.
        if (data.Length == Count) {
            PQElem[] newdata = new PQElem[data.Length * 2];
            Array.Copy(data, newdata, data.Length);
            data = newdata;
        }
        int n = Count; data[Count++] = new PQElem() { element = element, ordering = ordering };
        while (n != 0) {
            // Swaps upward while the parent orders after the new entry, so an equal ordering stops
            // the climb.
            if (data[(n - 1) / 2].ordering.CompareTo(data[n].ordering) > 0) {
                PQElem swap = data[n];
                data[n] = data[(n - 1) / 2];
                data[(n - 1) / 2] = swap;
                n = (n - 1) / 2;
            } else {
                break;
            }
        }
    }
    public E Peek() {
        if (Count == 0) throw new Exception();
        return data[0].element;
    }
    public E Dequeue() {
        E val = Peek();
        // Peek has already thrown if the queue is empty. With one item left, this copies slot 0
        // onto itself and the loop exits at once because Count is 0.
        data[0] = data[--Count];
        int n = 0;
        while (n < Count) {
            if (2 * n + 1 < Count) {
                if (data[2 * n + 1].ordering.CompareTo(data[n].ordering) < 0) {
                    // Takes the right child when it is no larger than the left, so the smaller
                    // child rises.
                    if (2 * n + 2 < Count && data[2 * n + 2].ordering.CompareTo(data[2 * n + 1].ordering) <= 0) {
                        PQElem swap = data[n];
                        data[n] = data[2 * n + 2];
                        data[2 * n + 2] = swap;
                        n = 2 * n + 2;
                    } else {
                        PQElem swap = data[n];
                        data[n] = data[2 * n + 1];
                        data[2 * n + 1] = swap;
                        n = 2 * n + 1;
                    }
                } else if (2 * n + 2 < Count && data[2 * n + 2].ordering.CompareTo(data[n].ordering) < 0) {
                    PQElem swap = data[n];
                    data[n] = data[2 * n + 2];
                    data[2 * n + 2] = swap;
                    n = 2 * n + 2;
                } else {
                    break;
                }
            } else {
                break;
            }
        }
        return val;
    }
    public bool DequeueBefore(O ordering, ref E elem) {
        if (Count == 0) return false;
        if (data[0].ordering.CompareTo(ordering) > 0) return false;
        elem = Dequeue();
        return true;
    }
    public bool IsSynchronized {        // unsupported parts of the interface
        get { return false; }
    }
    public object SyncRoot {
        get { throw new NotSupportedException(); }
    }
    public void CopyTo(Array array, int index) {
        throw new NotSupportedException();
    }
    public IEnumerator GetEnumerator() {
        throw new NotSupportedException();
    }
}

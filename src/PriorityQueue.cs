using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A simple priority queue, ordered by ascending priority.
/// </summary>
public class PriorityQueue<T> : IEnumerable
{
	/// <summary>
	/// List that is used to hold the queue.  It is being used rather than a Queue object because we need to move entries based on their priority.
	/// </summary>
    private readonly List<QueueEntry<T>> storage;

	/// <summary>
	/// The comparer that is used to order the queue in ascending order.
	/// </summary>
	private readonly IComparer<QueueEntry<T>> comparer;

	/// <summary>
	/// Default constructor of the Priority Queue.  It sets the List and the default comparer as ascending order.
	/// </summary>
	public PriorityQueue()
    {
        storage = new List<QueueEntry<T>>();
        comparer = new QueueEntryComparer<T>();
    }

	/// <summary>
	/// How many items are currently stored in the queue
	/// </summary>
	public int Count
	{
		get { return storage.Count; }
	}

	/// <summary>
	/// Bool to see if the queue is empty.
	/// </summary>
	public bool IsEmpty
	{
		get { return storage.Count == 0; }
	}
    
	/// <summary>
	/// Dequeues the top value of the queue
	/// </summary>
	/// <returns>Returns the highest priority/lowest value of the PriorityQueue.</returns>
	public T Dequeue()
	{
		if (IsEmpty)
			throw new Exception("Please check that priorityQueue is not empty before dequeing");
		
		// The lowest priority is always at index 0 because Enqueue keeps the list sorted. Removing
		// from the front costs O(n).
		QueueEntry<T> entry = storage [0];
		storage.RemoveAt (0);
		return entry.Node;
	}
	
	/// <summary>
	/// Peeks the top of the queue and see what the highest priority/lowest value is.
	/// </summary>
	/// <returns>The T value of the highest priority.</returns>
	public T Peek()
	{
		if (IsEmpty)
			throw new Exception("Please check that priorityQueue is not empty before dequeing");
		
		return storage [0].Node;
	}
    
	/// <summary>
	/// Enqueues a new entry based on the generic type as long as the queue does not already contain the entry.  If it does, it does nothing.
	/// </summary>
	/// <param name="item">The item/node being enqueued.</param>
	/// <param name="priority">The integer amount that is going to be evalutated.</param>
	public void Enqueue(T item, int priority)
    {
        // Duplicates are ignored even when the priority differs, so an existing entry's priority
        // is never updated. Each insert re-sorts the whole list, costing O(n log n) per enqueue.
        if (!Contains(item))
        {
			storage.Add (new QueueEntry<T> (item, priority));
			// List.Sort is not stable, so entries with equal priority may come out in any order.
			storage.Sort (comparer);
		}
    }

	/// <summary>
	/// Checks to see if the queue contains a certain node.
	/// </summary>
	/// <param name="item">A generic item to look for.</param>
	/// <returns>A bool to see if it's contains, true, or not, false.</returns>
	public bool Contains (T item)
    {
        foreach (var i in storage)
        {
            // This calls Equals on the stored node, so a null node throws here.
            if (i.Node.Equals(item))
                return true;
        }
        return false;
    }

	/// <summary>
	/// This yields nodes in priority order without removing them.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return storage.Select (qe => qe.Node).GetEnumerator (); 
	}

	public void Clear()
	{
		storage.Clear ();
	}
}

/// <summary>
/// A queue entry class.  This holds the item/node that we want to order with the priority.
/// </summary>
public class QueueEntry<T>
{
	/// <summary>
	/// Default constructor
	/// </summary>
	/// <param name="node">The node/item that is going to be enqueued.</param>
	/// <param name="priority">The priority that it is going to be placed into, or the cost amount of the node.</param>
    public QueueEntry(T node, int priority)
    {
        Node = node;
        Priority = priority;
    }

	/// <summary>
	/// Shows the node that is currently being iterated through.
	/// </summary>
	public T Node { get; private set; }

	/// <summary>
	/// Shows the priority of the node in the queue, of the cost amount of.
	/// </summary>
	public int Priority { get; private set; }
}

/// <summary>
/// The queue entry comparer.  This is used by the PriorityQueue to order the queue.
/// </summary>
/// <typeparam name="T">Generic type of the queue entry.</typeparam>
	public class QueueEntryComparer<T> : IComparer<QueueEntry<T>>
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public QueueEntryComparer()
		{
		}

	/// <summary>
	/// Compares two queue entries by their priority.
	/// </summary>
	/// <param name="x">First queueEntry</param>
	/// <param name="y">Second queueEntry</param>
	/// <returns>The result of whether greater than or less than</returns>
		public int Compare(QueueEntry<T> x, QueueEntry<T> y)
		{
			// Ascending order, so a smaller priority value dequeues first.
			return x.Priority.CompareTo(y.Priority);
		}
	}

using System;
using System.Collections.Generic;
using System.Threading;

namespace Devart.Common
{

/// <summary>
/// Generates <see cref="GarbageCollected"/> events when garbage is collected.
/// </summary>
public class GCNotifier
{
	static EventHandler garbageCollected;

	/// <summary>
	/// Raised when garbage is being collected.
	/// </summary>
	/// <remarks>Can be raised at most once for a single instance of <see cref="GCNotifier"/>.</remarks>
	public static event EventHandler GarbageCollected
	{
		// Compare-and-swap loop instead of a lock: if another thread changed the list between the
		// read and the exchange, the combine is retried, so no subscription is lost.
		add
		{
			EventHandler oldHandler = garbageCollected;
			EventHandler comparand;
			do
			{
				comparand = oldHandler;
				EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
				oldHandler = Interlocked.CompareExchange(ref garbageCollected, newHandler, comparand);
			}
			while ((object)oldHandler != (object)comparand);
		}
		// Same retry scheme as add, so a concurrent add is not undone by this remove.
		remove
		{
			EventHandler oldHandler = garbageCollected;
			EventHandler comparand;
			do
			{
				comparand = oldHandler;
				EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
				oldHandler = Interlocked.CompareExchange(ref garbageCollected, newHandler, comparand);
			} while ((object)oldHandler != (object)comparand);
		}
	}

	/// <summary>
	/// The first instance is created unreferenced, so the next collection finalizes it and starts
	/// the chain.
	/// </summary>
	static GCNotifier()
	{
		new GCNotifier();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GCNotifier"/> class.
	/// </summary>
	/// <remarks>An instance of this class gets finalized on any GC. It exists exactly for this reason.</remarks>
	public GCNotifier()
	{
	}

	/// <summary>
	/// Each finalization creates a successor so the following collection raises the event again.
	/// Handlers run on the finalizer thread. The chain stops during shutdown or domain unload.
	/// </summary>
	~GCNotifier()
	{
		if (Environment.HasShutdownStarted)
			return;

		if (AppDomain.CurrentDomain.IsFinalizingForUnload())
			return;

		new GCNotifier();

		EventHandler handler = garbageCollected;
		if (handler != null)
			handler(null, EventArgs.Empty);
	}

	/// <summary>
	/// Adjusts specified value of threshold based on the size of the heap.
	/// </summary>
	/// <param name="heapSize">The size of managed heap hold by .Net garbage collector.</param>
	/// <param name="lastSize">The last used size of managed heap.</param>
	/// <param name="threshold">The value of threshold to adjust.</param>
	internal static void AdjustBufferSize(int heapSize, int lastSize, ref int threshold)
	{
		// Example: heap 100 and threshold 150 gives 200; threshold 300 stays; threshold 500 is
		// more than twice 200, so it drops to the larger of lastSize and 200.
		int actualThreshold = heapSize * 2;

		if (actualThreshold > threshold)
		{
			threshold = actualThreshold;
			return;
		}

		if (actualThreshold * 2 < threshold)
		{
			threshold = Math.Max(lastSize, actualThreshold);
		}
	}
}

}

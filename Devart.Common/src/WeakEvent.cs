using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Devart.Common
{
	/// <summary>
	/// Represents weak event with <see cref="EventArgs"/>.
	/// </summary>
	public class WeakEvent : WeakEvent<EventHandler, EventArgs>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEvent"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakEvent(Object sender)
			: base(sender) { }
	}

	/// <summary>
	/// Represents weak event with the specified <see cref="TArgs"/> event args.
	/// </summary>
	/// <typeparam name="TArgs">Type of event args.</typeparam>
	public class WeakEvent<TArgs> : WeakEvent<EventHandler<TArgs>, TArgs>
		where TArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEvent&lt;TArgs&gt;"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakEvent(Object sender)
			: base(sender) { }
	}

	/// <summary>
	/// Represents weak event implemented registering weak event handler instead of direct.
	/// </summary>
	/// <typeparam name="THandler">Type of event handler.</typeparam>
	/// <typeparam name="TArgs">Type of event args.</typeparam>
	[CLSCompliant(true)]
	public class WeakEvent<THandler, TArgs>
		where THandler : class
		where TArgs : EventArgs
	{
		#region Fields
		/// <summary>
		/// Sender object which is default first parameter for event handlers.
		/// </summary>
		private readonly Object sender;

		/// <summary>
		/// Object for synchronization.
		/// </summary>
		private readonly Object syncRoot = new Object();

		/// <summary>
		/// Collection of registered event handler proxies.
		/// </summary>
		private List<IWeakSubscription> handlers;

		/// <summary>
		/// Dictionary of registered event handler proxies.
		/// It is built on demand for faster search of them and is reset when <see cref="WeakEvent{THandler,TArgs}.handlers"/> are compacted.
		/// </summary>
		private Dictionary<Int32, IWeakSubscription[]> handlerIndex;

		/// <summary>
		/// Threshold count of registered event handlers when cleanup should be occurred.
		/// </summary>
		private Int32 compactThreshold = 64;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEvent&lt;TH,TA&gt;"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakEvent(Object sender)
		{
			this.sender = sender;
			handlers = new List<IWeakSubscription>();
		}

		#endregion

		#region Methods
		#region Public methods
		/// <summary>
		/// Raises event for actual event handlers.
		/// </summary>
		/// <param name="args">Event handler params.</param>
		public void Invoke(TArgs args)
		{
			// When the list has reached the threshold, dead subscriptions are dropped before the
			// snapshot is taken.
			Compact();

			IWeakSubscription[] handlerArr;
			// Handlers run on a copy taken under the lock but are called outside it. A handler may
			// add or remove subscriptions during the raise, and the change applies from the next
			// raise.
			lock (syncRoot)
				handlerArr = handlers.ToArray();

			foreach (var h in handlerArr)
			{
				h.Raise(sender, args);
			}
		}
		#endregion

		#region Public instance methods
		/// <summary>
		/// Adds event handler for the specified target using the specified handler.
		/// </summary>
		/// <typeparam name="TClass">Type of class target member.</typeparam>
		/// <param name="target">Target object.</param>
		/// <param name="handler">Event handler.</param>
		public void AddHandler<TClass>(TClass target, THandler handler)
			where TClass : class
		{
			var eh = handler as Delegate;
			Compact();

			lock (syncRoot)
			{
				// The same handler added twice yields two subscriptions and is raised twice.
				var h = new WeakSubscription<TClass>(eh);
				handlers.Add(h);
				IndexSubscription(h);
			}
		}

		/// <summary>
		/// Removes event handler for the specified target using the specified handler.
		/// </summary>
		/// <typeparam name="TClass">Type of class target member.</typeparam>
		/// <param name="target">Target object.</param>
		/// <param name="handler">Event handler.</param>
		public void RemoveHandler<TClass>(TClass target, THandler handler)
			where TClass : class
		{
			var @delegate = handler as Delegate;
			// Same formula as WeakSubscription.Key, so the lookup lands in the bucket the
			// subscription was indexed under.
			var hashCode = ComputeKey(@delegate);
			Compact();

			lock (syncRoot)
			{
				if (handlers.Count == 0)
					return;

				// The index is built lazily on the first removal; until then IndexSubscription
				// does nothing, so adds stay cheap.
				if (handlerIndex == null)
				{
					handlerIndex = new Dictionary<Int32, IWeakSubscription[]>();
					foreach (var h in handlers)
						IndexSubscription(h);
				}

				IWeakSubscription[] existing;
				if (handlerIndex.TryGetValue(hashCode, out existing))
				{
					for (var i = 0; i < existing.Length; i++)
					{
						var h = existing[i];
						if (h.Matches(@delegate))
						{
							handlers.Remove(h);
							// An emptied bucket is removed; otherwise later entries shift left.
							// Example: length 3 and a match at i = 0 copy 2 entries down and
							// shrink to 2.
							var newLength = existing.Length - 1;
							if (newLength == 0)
								handlerIndex.Remove(hashCode);
							else
							{
								Array.Copy(existing, i + 1, existing, i, newLength - i);
								Array.Resize(ref existing, newLength);
								handlerIndex[hashCode] = existing;
							}

							// Only the first match goes, so a handler added twice needs two
							// removals.
							break;
						}
					}
				}
			}
		}
		#endregion

		#region Private instance methods

		/// <summary>
		/// Gets the hash code based on the identity of the delegate target and its method.
		/// </summary>
		/// <param name="e">Event delegate to calculate hash for.</param>
		/// <returns>Hash code for specified delegate.</returns>
		private static Int32 ComputeKey(Delegate e)
		{
			// RuntimeHelpers.GetHashCode is the identity hash, unaffected by an overridden
			// GetHashCode and stable for the object's lifetime. The method token separates
			// handlers on one target, but keys can still collide, so Matches decides.
			return RuntimeHelpers.GetHashCode(e.Target) ^ e.Method.MetadataToken;
		}

		/// <summary>
		/// Updates the dictionary with specified handler.
		/// </summary>
		/// <param name="handler">The event handler to update dictionary with.</param>
		private void IndexSubscription(IWeakSubscription handler)
		{
			if (handlerIndex == null)
				return;

			IWeakSubscription[] existing;
			if (!handlerIndex.TryGetValue(handler.Key, out existing))
				existing = new[] { handler };
			else
			{
				var length = existing.Length;
				Array.Resize(ref existing, length + 1);
				existing[length] = handler;
			}

			handlerIndex[handler.Key] = existing;
		}

		/// <summary>
		/// Cleanups empty references in events and to dictionary.
		/// </summary>
		private void Compact()
		{
			// Below the threshold nothing is scanned, so a small list keeps dead entries until it
			// grows.
			if (handlers.Count < compactThreshold)
				return;

			List<IWeakSubscription> newHandlers;
			lock (syncRoot)
			{
				newHandlers = new List<IWeakSubscription>(handlers.Count);

				foreach (var h in handlers)
				{
					if (h.IsTargetAlive)
						newHandlers.Add(h);
				}

				// List and index are replaced only when something died; the index is reset, not
				// patched, and is rebuilt on the next removal.
				if (newHandlers.Count != handlers.Count)
				{
					handlers = newHandlers;
					handlerIndex = null;
				}

				// compactThreshold is passed by reference, so the next scan point is whatever this
				// call leaves there.
				GCNotifier.AdjustBufferSize(handlers.Count, 64, ref compactThreshold);
			}
		}
		#endregion

		#region Nested type: IWeakSubscription
		/// <summary>
		/// Represents event handler proxy.
		/// </summary>
		private interface IWeakSubscription
		{
			Boolean IsTargetAlive { get; }
			Int32 Key { get; }
			void Raise(Object sender, TArgs e);
			Boolean Matches(Delegate e);
		}

		#endregion

		#region Nested type: WeakSubscription
		/// <summary>
		/// Represents event handler proxy for the specified object target.
		/// </summary>
		/// <typeparam name="T2">Type of event handler object.</typeparam>
		private sealed class WeakSubscription<T2> : IWeakSubscription
			where T2 : class
		{
			#region Nested type: WeakEventInvoker
			/// <summary>
			/// Represents delegate for call method from specified target.
			/// </summary>
			internal delegate void WeakEventInvoker(T2 target, Object sender, TArgs e);
			#endregion
			#region Static constructors
			/// <summary>
			/// Initializes the <see cref="WeakSubscription&lt;T2&gt;"/> class.
			/// Throws <see cref="InvalidOperationException"/> when <typeparamref name="THandler"/> is not inherited from <see cref="Delegate"/>.
			/// </summary>
			static WeakSubscription()
			{
				// THandler cannot be constrained to Delegate, so this is checked once per closed
				// type at run time.
				if (!typeof(THandler).IsSubclassOf(typeof(Delegate)))
					throw new InvalidOperationException(typeof(THandler).Name + " should be derived from the Delegate class.");
			}
			#endregion
			#region Constructors
			/// <summary>
			/// Initializes a new instance of the <see cref="WeakSubscription&lt;T2&gt;"/> class.
			/// </summary>
			/// <param name="e">The event handler delegate.</param>
			public WeakSubscription(Delegate e)
			{
				key = ComputeKey(e);
				// Only the target is held weakly; e is not kept, because it references the target
				// strongly.
				weakTarget = new WeakReference(e.Target);
				// Open-instance delegate with a null target: the subscriber is passed on each
				// call. The method must be an instance method whose declaring type fits T2, or
				// CreateDelegate throws.
				invoker = (WeakEventInvoker)Delegate.CreateDelegate(typeof(WeakEventInvoker), null, e.Method);
			}
			#endregion

			#region Private fields
			/// <summary>
			/// Calculated hash code for this proxy based on <see cref="WeakEvent{THandler,TArgs}.WeakSubscription{T2}.weakTarget"/> and <see cref="WeakEvent{THandler,TArgs}.WeakSubscription{T2}.invoker"/>
			/// </summary>
			private Int32 key;

			/// <summary>
			/// Weak reference to target object.
			/// </summary>
			private WeakReference weakTarget;

			/// <summary>
			/// Actual event handler delegate.
			/// </summary>
			private WeakEventInvoker invoker;
			#endregion
			#region Non-public methods
			/// <summary>
			/// Gets whether target object is alive.
			/// </summary>
			/// <value>True when target object is alive, otherwise false.</value>
			public Boolean IsTargetAlive
			{
				get { return weakTarget.IsAlive; }
			}

			/// <summary>
			/// Gets the hash code of this object.
			/// </summary>
			/// <value>Hash code of this object.</value>
			public Int32 Key
			{
				get { return key; }
			}

			/// <summary>
			/// Calls event handler with specified parameters.
			/// </summary>
			/// <param name="sender">The sender object.</param>
			/// <param name="e">The argument to pass to event handler.</param>
			public void Raise(Object sender, TArgs e)
			{
				// The strong local keeps the target alive from the null test through the call; a
				// collected target is skipped silently.
				var target = (T2)weakTarget.Target;
				if (target != null)
					invoker(target, sender, e);
			}

			/// <summary>
			/// Determines whether the handler equals to delegate.
			/// </summary>
			/// <param name="e">The event handler delegate.</param>
			/// <returns>True if <paramref name="e"/> is equal to this object, otherwise false.</returns>
			public Boolean Matches(Delegate e)
			{
				var target = weakTarget.Target;

				// A collected target never matches. Targets are compared by reference.
				return target != null && invoker.Method == e.Method && target == e.Target;
			}
			#endregion
		}
		#endregion
		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store {

	/// <summary>
	/// Provides API to access and modify the settings of unread and changed items.
	/// </summary>
	public class UnreadOptions : ModelBase<UnreadOptions> {

		#region Nested Types

		/// <summary>
		/// Provides the items with read-state.
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TStamp"></typeparam>
		public class Items<TKey, TStamp> where TStamp : class, IEquatable<TStamp> {

			[EditorBrowsable(EditorBrowsableState.Never)]
			internal readonly DictionarySerializationAdapter<TKey, TStamp> SerializationAdapter;

			private readonly UnreadOptions unreadOptions;

			/// <summary>
			/// Gets a <see cref="Dictionary{TKey, TValue}"/> that contains all the item to store state.
			/// </summary>
			private readonly Dictionary<TKey, TStamp> items;
			private ParamEventHandler<TKey, TStamp> itemChange;

			/// <summary>
			/// Creates a new instance of the <see cref="Items{TKey,TStamp}"/> class.
			/// </summary>
			public Items(UnreadOptions unreadOptions) {
				this.unreadOptions = unreadOptions;
				this.items = new Dictionary<TKey, TStamp>();
				SerializationAdapter = DictionarySerializationAdapter.From(this.items);
			}

			/// <summary>
			/// Lock-free subscribe: retries the combine until no other thread has replaced the
			/// delegate between the read and the swap.
			/// </summary>
			internal void AttachItemChange(ParamEventHandler<TKey, TStamp> value) {
				ParamEventHandler<TKey, TStamp> oldValue = this.itemChange;
				ParamEventHandler<TKey, TStamp> tempValue;
				do {
					tempValue = oldValue;
					ParamEventHandler<TKey, TStamp> newValue = (ParamEventHandler<TKey, TStamp>)Delegate.Combine(tempValue, value);
					oldValue = System.Threading.Interlocked.CompareExchange(
						ref this.itemChange,
						newValue,
						tempValue
					);
				}
				while (oldValue != tempValue);
			}

			/// <summary>
			/// Same compare-and-swap loop as attach, so concurrent detaches never drop another
			/// subscriber.
			/// </summary>
			internal void DetachItemChange(ParamEventHandler<TKey, TStamp> value) {
				ParamEventHandler<TKey, TStamp> oldValue = this.itemChange;
				ParamEventHandler<TKey, TStamp> tempValue;
				do {
					tempValue = oldValue;
					ParamEventHandler<TKey, TStamp> newValue = (ParamEventHandler<TKey, TStamp>)Delegate.Remove(tempValue, value);
					oldValue = System.Threading.Interlocked.CompareExchange(
						ref this.itemChange,
						newValue,
						tempValue
					);
				}
				while (oldValue != tempValue);
			}

			#region Methods
			/// <summary>
			/// Gets read-state for the review with the specified identifier.
			/// </summary>
			/// <param name="itemId">The item identifier.</param>
			/// <param name="value">The state of the specified identifier.</param>
			/// <returns><c>True</c> value if read-state was obtained; otherwise <c>false</c>.</returns>
			public Boolean TryGetValue(TKey itemId, out TStamp value) {
				return this.items.TryGetValue(itemId, out value);
			}

			/// <summary>
			/// Removes item with the specified identifier.
			/// </summary>
			/// <param name="itemId">The item identifier to remove.</param>
			public void RemoveValue(TKey itemId) {
				// Removing a missing key is a no-op and raises no change notifications.
				if (this.items.ContainsKey(itemId)) {
					this.items.Remove(itemId);
					this.unreadOptions.OnChange();
					// A removal is reported with a default stamp, which handlers read as "no read
					// state exists".
					this.OnItemChange(ParamEventArgs.From(itemId, default(TStamp)));
				}
			}

			/// <summary>
			/// Sets read-state for the review with the specified identifier.
			/// </summary>
			/// <param name="itemId">The item identifier.</param>
			/// <param name="value">The read-state to set.</param>
			public void SetValue(TKey itemId, TStamp value) {
				TStamp oldValue;
				// An equal stamp is skipped so that an unchanged value raises no change and no
				// broadcast; Equals is called on the stored stamp, so a stored null would throw
				// here.
				if (items.TryGetValue(itemId, out oldValue) && oldValue.Equals(value)) {
					return;
				}
				this.items[itemId] = value;
				// The owner is notified first, then item subscribers, which may broadcast to other
				// instances.
				this.unreadOptions.OnChange();
				this.OnItemChange(ParamEventArgs.From(itemId, value));
			}

			/// <summary>
			/// Copies entries without calling OnChange or item handlers, so assigning state never
			/// broadcasts.
			/// </summary>
			internal void Assign(Items<TKey, TStamp> value) {
				this.items.Clear();
				foreach (KeyValuePair<TKey, TStamp> pair in value.items) {
					this.items.Add(pair.Key, pair.Value);
				}
			}

			private void OnItemChange(ParamEventArgs<TKey, TStamp> eventArgs) {
				// The field is read twice, so a detach on another thread between the check and the
				// call could leave it null.
				if (this.itemChange != null) {
					this.itemChange(this, eventArgs);
				}
			}
			#endregion
		}

		/// <summary>
		/// Provides the items with read-state.
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TStamp"></typeparam>
		public sealed class ReadStateItems<TKey, TStamp> : Items<TKey, ItemReadState<TStamp>> where TStamp : IEquatable<TStamp> {
			/// <summary>
			/// Creates a new instance of the <see cref="ReadStateItems{TKey,TStamp}"/> class.
			/// </summary>
			public ReadStateItems(UnreadOptions unreadOptions)
				: base(unreadOptions) {
			}

		}

		#endregion

		#region Fields

		private readonly ReadStateItems<Guid, DateTime> reviews;
		/// <summary>
		/// The read-state collections are serialized through these adapters under fixed XML element
		/// names; renaming them changes the saved format.
		/// </summary>
		[XmlArrayItem("Item")]
		[XmlArray("ReviewReadStates")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DictionarySerializationAdapter<Guid, ItemReadState<DateTime>> ReadStatesSerializationAdapter {
			get {
				return this.reviews.SerializationAdapter;
			}
		}

		private readonly ReadStateItems<Guid, DatePair> comments;
		[XmlArrayItem("Item")]
		[XmlArray("CommentReadStates")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DictionarySerializationAdapter<Guid, ItemReadState<DatePair>> CommentReadStatesSerializationAdapter {
			get {
				return this.comments.SerializationAdapter;
			}
		}

		private readonly Items<FileItemKey, FileItemStamp> fileItems;
		[XmlArrayItem("Item")]
		[XmlArray("FileItemReadStates")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public DictionarySerializationAdapter<FileItemKey, FileItemStamp> FileItemReadStatesSerializationAdapter {
			get {
				return this.fileItems.SerializationAdapter;
			}
		}

		/// <summary>
		/// A counter rather than a flag, so nested Begin/End synchronization pairs keep the
		/// suppression active until the outermost ends.
		/// </summary>
		private int synchronizeCount;

		// Used to synchonize workbenches.
		private Nullable<Boolean> stateSynchronization;
		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="UnreadOptions"/> class.
		/// </summary>
		public UnreadOptions() {
			this.reviews = new ReadStateItems<Guid, DateTime>(this);
			this.comments = new ReadStateItems<Guid, DatePair>(this);
			this.fileItems = new Items<FileItemKey, FileItemStamp>(this);
			// Local review changes are broadcast; changes applied while synchronizing are not
			// echoed back to other instances.
			this.reviews.AttachItemChange((sender, eventArgs) => {
				if(this.IsSynchronizing) {
					return;
				}
				
				Guid reviewId = eventArgs.Param1;
				ItemReadState<DateTime> item = eventArgs.Param2;
				
				ReadState state = ReadState.IsUnread;
				DateTime date = DateTime.MinValue;
				// A null stamp means the entry was removed; the command then carries Unread and
				// DateTime.MinValue with existsReadState false.
				Boolean existsReadState = item != null;
				if (item != null) {
					state = item.ReadState;
					date  = item.Stamp;
				}

				this.SendSynchronizeChanges(new IpcReviewReadStateCommand(
					reviewId,
					existsReadState,
					date,
					state
				));
			});

			this.comments.AttachItemChange(this.comments_ItemChange);
			this.fileItems.AttachItemChange((sender, eventArgs) => {
				if(this.IsSynchronizing) {
					return;
				}
				
				// File items are keyed by review repository and a hash of the relative path, not
				// the path text.
				Guid reviewId = eventArgs.Param1.ReviewRepositoryId;
				Int32 path = eventArgs.Param1.RelativePathHash;
				FileItemStamp item = eventArgs.Param2;

				// -1 is sent for edition and revision when the entry was removed.
				Int32 editionNo = -1,
				      revisionHash = -1;
				Boolean existsReadState = item != null;
				if (item != null) {
					editionNo = item.EditionNo;
					revisionHash = item.RevisionHash;
				}

				this.SendSynchronizeChanges(new IpcFileItemReadStateCommand(
					reviewId,
					path,
					existsReadState,
					editionNo,
					revisionHash
				));
			});
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="UnreadOptions"/> is currently being synchronized.
		/// </summary>
		public Boolean IsSynchronizing {
			get { return this.synchronizeCount > 0; }
		}

		[XmlIgnore]
		public ReadStateItems<Guid, DateTime> Reviews { get { return this.reviews; } }

		[XmlIgnore]
		public ReadStateItems<Guid, DatePair> Comments { get { return this.comments; } }

		[XmlIgnore]
		public Items<FileItemKey, FileItemStamp> FileItems { get { return this.fileItems; } }

		#region Public Methods

		/// <summary>
		/// Notifies that synchronization is begun.
		/// </summary>
		public void BeginSynchronization() {
			// The counter is raised before BeginUpdate so changes made inside the update are
			// already treated as synchronizing.
			this.synchronizeCount++;
			this.BeginUpdate();
		}

		/// <summary>
		/// Notifies that synchronization is complete.
		/// </summary>
		public void EndSynchronization() {
			// The reverse order of BeginSynchronization, so any notifications raised by EndUpdate
			// still count as synchronizing and are not rebroadcast.
			this.EndUpdate();
			this.synchronizeCount--;
		}
		#endregion

		#region Override Methods

		/// <summary>
		/// Assigns property values from the specified value.
		/// </summary>
		/// <param name="value">The value to assign from.</param>
		protected override void AssignInternal(UnreadOptions value) {
			this.reviews.Assign(value.reviews);
			this.comments.Assign(value.comments);
			this.fileItems.Assign(value.fileItems);
		}
		#endregion

		private void SendSynchronizeChanges(IpcCommand command) {
			// The setting is read once per instance and cached; broadcasting is on unless the user
			// value exists.
			if (stateSynchronization == null) {
				stateSynchronization = ProductPaths.RegistryKey.LoadUserValue(@"State.ForceDisableSynchonization") == null;
			}
			if (stateSynchronization.Value) {
				IpcService.Instance.SendBroadcast(command);
			}
		}

		private void comments_ItemChange(object sender, ParamEventArgs<Guid, ItemReadState<DatePair>> eventArgs) {
			if(this.IsSynchronizing) {
				return;
			}

			Guid commentId = eventArgs.Param1;
			ItemReadState<DatePair> item = eventArgs.Param2;

			ReadState state = ReadState.IsUnread;
			DateTime localStamp  = DateTime.MinValue,
			         remoteStamp = DateTime.MinValue;
			Boolean existsReadState = item != null;
			if (item != null) {
				state = item.ReadState;
				localStamp  = item.Stamp.Date1;
				remoteStamp = item.Stamp.Date2;
			}

			this.SendSynchronizeChanges(new IpcCommentReadStateCommand(
				commentId,
				existsReadState,
				localStamp,
				remoteStamp,
				state
			));
		}
	}
}

/*
 * Supplies change notification and copying to every model: property writes call OnChange,
 * BeginUpdate and EndUpdate fold nested writes into one Changed, and the generic layer builds
 * Assign, Clone and MemberwiseEquals on each model's AssignInternal.
 */
using System;
using Devart.Common;
using System.Runtime.Serialization;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public abstract class ModelBase
	{
		#region Fields

		private int updateCount;
		private bool changePending;
		private WeakEvent<EventHandler, EventArgs> _changed;

		#endregion

		#region Constructor

		protected ModelBase()
		{
		}

		#endregion

		#region Events and Methods

		public WeakEvent<EventHandler, EventArgs> Changed
		{
			get
			{
				if (_changed == null) { _changed = new WeakEvent<EventHandler, EventArgs>(this); }
				return _changed;
			}
		}

		public void BeginUpdate()
		{
			this.updateCount++;
		}

		public void EndUpdate()
		{
			this.updateCount--;
			if (this.changePending)
				OnChange();
		}

		protected void OnChange()
		{
			// Inside an update this only marks the change pending; the outermost EndUpdate re-runs
			// it and fires.
			this.changePending = (this.updateCount != 0);
			if (!this.changePending && _changed != null)
			{
				_changed.Invoke(EventArgs.Empty);
			}
		}

		#endregion
	}

    [DataContract]
	public abstract class ModelBase<TModel> : ModelBase, ICloneable where TModel : ModelBase<TModel>, new()
	{
		#region Constructor

		protected ModelBase()
		{
		}

		#endregion

		#region Methods

		public void Assign(TModel obj)
		{
			if(object.ReferenceEquals(this, obj)) { return; }
			BeginUpdate();
			try
			{
				OnAssigning(obj);
				AssignInternal(obj);
				OnAssigned(obj);
			}
			finally
			{
				EndUpdate();
			}
		}

		protected abstract void AssignInternal(TModel obj);

		public bool MemberwiseEquals(TModel other)
		{
			if(object.ReferenceEquals(this, other)) { return true; }

			var isChanged = false;
			var copyOfThis = new TModel();
			// This first copy runs before the listener exists, so only differences introduced by
			// the second Assign set isChanged.
			copyOfThis.Assign((TModel)this);
			// The listener is kept alive until the second assign ends, since Changed holds its handler weakly.
			var listener = new ModelChangeListener<TModel>(copyOfThis, () => isChanged = true);

			copyOfThis.Assign(other);
			GC.KeepAlive(listener);

			// Equal means the second Assign reported no change, so only members AssignInternal
			// copies are compared.
			return !isChanged;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The copy holds only what AssignInternal copies; other state, such as navigation
			// objects, stays at its defaults.
			var result = new TModel();
			result.Assign(this as TModel);
			return result;
		}

		protected virtual void OnAssigning(TModel obj)
		{
		}

		protected virtual void OnAssigned(TModel obj)
		{
		}

		#endregion

	}
}

/*
 * Runs a callback each time a model raises Changed, subscribing in the constructor and
 * unsubscribing in Dispose; the callback is invoked with no arguments.
 */
using System;

namespace Devart.ReviewAssistant.Models
{
	public class ModelChangeListener<TModel> : IDisposable where TModel : ModelBase<TModel>, new()
	{
		#region Fields

		/// <summary>
		/// Kept so Dispose can unhook from the same model it subscribed to.
		/// </summary>
		private readonly TModel targetObj;
		private Action changed;

		#endregion

		#region Constructor

		public ModelChangeListener(TModel model, Action changed)
		{
			// Both arguments are required; null throws ArgumentNullException.
			if(model == null) { throw new ArgumentNullException("model"); }
			if(changed == null) { throw new ArgumentNullException("changed"); }

			this.targetObj = model;
			this.changed = changed;

			model.Changed.AddHandler(this, HandleObjectChanged);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// удалить обработчик события changed у this.targetObj
			TModel target = this.targetObj;
			target.Changed.RemoveHandler(this, HandleObjectChanged);
		}

		#endregion

		#region Other Methods

		private void HandleObjectChanged(object sender, EventArgs e)
		{
			changed();
		}

		#endregion
	}
}

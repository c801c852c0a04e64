/*
 * Runs an update check and then requests storage data with a true flag; the action is enabled only
 * while the storage reports no update in progress.
 */
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Contracts;

namespace Devart.ReviewAssistant
{
	public class SynchronizationAction : ActionBase
	{
		public SynchronizationAction()
		{
		}

		#region ActionBase members

		protected override bool GetEnabledInternal()
		{
			// return false if the action is currently unavailable, otherwise true
			return !Storage.Instance.IsInUpdate;
		}

		protected override bool PerformActionInternal(params object[] args)
		{
			Updater.CheckUpdate();
			Storage.Instance.GetData(true);

			return true;
		}

		#endregion ActionBase members
	}
}

/*
 * Holds one pending change: where it came from, a description, and the delegates that commit or
 * cancel it.
 */
namespace Devart.ReviewAssistant.Store
{
    using System;

    public class ChangeItem
    {
        /// <summary>
        /// All four fields are readonly and set only by the constructor.
        /// </summary>
        public readonly ChangeSource Source;
        public readonly string Description;
        public readonly Func<bool, bool> CommitAction;
        public readonly Func<bool> CancelAction;

        public ChangeItem(ChangeSource source, string description, Func<bool, bool> commitAction, Func<bool> cancelAction)
        {
            this.Source = source;
            this.Description = description;
            this.CommitAction = commitAction;
            this.CancelAction = cancelAction;
        }
    }
}

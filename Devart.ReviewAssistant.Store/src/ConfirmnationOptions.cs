/*
 * Keeps user-confirmation flags that all default to true: the constructor calls Restore, and the
 * DefaultValue attributes on the two public properties match that default. Those setters skip
 * unchanged values; otherwise they assign and call OnChange between BeginUpdate and EndUpdate. The
 * third flag has no public property and changes only through Restore and AssignInternal.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Store
{
    public class ConfirmnationOptions : Models.ModelBase<ConfirmnationOptions>
    {
        bool askCompareLaunchStandalone;
        bool showFilterToolTip;
        bool showUserProjectRemovalWarning;

        public ConfirmnationOptions()
        {
            this.Restore();
        }

        [DefaultValue(true)]
        public bool AskCompareLaunchStandalone 
        {
            get { return askCompareLaunchStandalone; }
            set
            {
                if (askCompareLaunchStandalone != value)
                {
                    this.BeginUpdate();
                    try
                    {
                        this.askCompareLaunchStandalone = value;
                        this.OnChange();
                    }
                    finally
                    {
                        this.EndUpdate();
                    }
                }
            }
        }

        [DefaultValue(true)]
        public bool ShowFilterToolTip
        {
            get { return showFilterToolTip; }
            set
            {
                if (showFilterToolTip != value)
                {
                    this.BeginUpdate();
                    try
                    {
                        this.showFilterToolTip = value;
                        this.OnChange();
                    }
                    finally
                    {
                        this.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields directly, so no change notification is raised.
        /// </summary>
        internal void Restore()
        {
            this.askCompareLaunchStandalone = true;
            this.showFilterToolTip = true;
            this.showUserProjectRemovalWarning = true;
        }

        /// <summary>
        /// Copies the fields directly without OnChange, unlike the setters; obj must not be null.
        /// </summary>
        protected override void AssignInternal(ConfirmnationOptions obj)
        {
            this.askCompareLaunchStandalone = obj.askCompareLaunchStandalone;
            this.showFilterToolTip = obj.showFilterToolTip;
            this.showUserProjectRemovalWarning = obj.showUserProjectRemovalWarning;
        }
    }
}

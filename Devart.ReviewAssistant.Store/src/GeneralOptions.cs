/*
 * Keeps whether the add-in checks for updates by itself and when it last checked, as a model that
 * reports its changes. Each setter stores only a value that differs from the current one and then
 * calls Change. Change calls the base OnChange between BeginUpdate and EndUpdate. AssignInternal
 * copies both values through these same setters, so copying raises a change only for a value that
 * really differs.
 */
using System;
using System.ComponentModel;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Whether the add-in looks for a newer version by itself, and when it last looked.
    /// </summary>
    public class GeneralOptions : ModelBase<GeneralOptions>
    {
        /// <summary>
        /// Starts true, matching the DefaultValue attribute on AutoUpdateCheck.
        /// </summary>
        private bool autoUpdateCheck = true;
        private DateTime lastUpdateCheck;

        [DefaultValue(true)]
        public bool AutoUpdateCheck
        {
            get { return autoUpdateCheck; }
            set
            {
                // Setting the same value again stores nothing and reports no change.
                if (autoUpdateCheck != value)
                {
                    autoUpdateCheck = value;
                    Change();
                }
            }
        }

        public DateTime LastUpdateCheck
        {
            get { return lastUpdateCheck; }
            set
            {
                if (lastUpdateCheck != value)
                {
                    lastUpdateCheck = value;
                    Change();
                }
            }
        }

        protected override void AssignInternal(GeneralOptions obj)
        {
            AutoUpdateCheck = obj.AutoUpdateCheck;
            LastUpdateCheck = obj.LastUpdateCheck;
        }

        private void Change()
        {
            BeginUpdate();
            try
            {
                OnChange();
            }
            finally
            {
                EndUpdate();
            }
        }
    }
}

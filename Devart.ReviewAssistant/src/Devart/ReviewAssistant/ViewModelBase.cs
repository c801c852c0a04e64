using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Base of the view models: property change notification and disposal. Between BeginUpdate and
    /// the matching EndUpdate the notifications are held back and raised once each when the
    /// outermost update ends.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private readonly List<string> pendingProperties = new List<string>();
        private int updateCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public void BeginUpdate()
        {
            this.updateCount++;
        }

        public void EndUpdate()
        {
            this.updateCount--;
            if (this.updateCount == 0 && this.pendingProperties.Count > 0)
            {
                string[] propertyNames = this.pendingProperties.ToArray();
                this.pendingProperties.Clear();
                foreach (string propertyName in propertyNames)
                    this.RaisePropertyChanged(propertyName);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// A null name tells the bindings that all properties have changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.updateCount > 0)
            {
                if (!this.pendingProperties.Contains(propertyName))
                    this.pendingProperties.Add(propertyName);
                return;
            }

            this.RaisePropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName, params string[] propertyNames)
        {
            this.OnPropertyChanged(propertyName);
            foreach (string name in propertyNames)
                this.OnPropertyChanged(name);
        }

        /// <summary>
        /// With refreshCommands (a change the user made) the commands re-read whether they can
        /// execute.
        /// </summary>
        protected void OnPropertyChanged(string propertyName, bool refreshCommands)
        {
            this.OnPropertyChanged(propertyName);
            if (refreshCommands)
                DelegateCommand.RefreshAll();
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds server connection and auto-update settings as a ModelBase whose setters ignore unchanged
 * values; otherwise they assign and call OnChange between BeginUpdate and EndUpdate. Timeout and
 * AutoUpdateMinutes clamp incoming values to fixed ranges. AssignInternal copies another instance
 * through the setters, so only differing values raise changes and the clamps also apply to copied
 * values. Update raises a change notification without altering anything.
 */
using System;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    public class ConnectionOptions : ModelBase<ConnectionOptions>
    {
        /// <summary>
        /// Fields start at their type defaults: null strings, false flags and zero numbers.
        /// autoUpdateMinutes therefore starts at 0, below the range the setter enforces.
        /// </summary>
        private string serverUrl;
        private int timeout;
        private string userName;
        private string password;
        private bool isAutoUpdate;
        private bool isAutoUpdateOnlyOnStartup;
        private int autoUpdateMinutes;
        private bool useWindowsAuthentication;

        public ConnectionOptions()
        {
        }

        public string ServerUrl
        {
            get { return serverUrl; }
            set
            {
                if (serverUrl != value)
                {
                    BeginUpdate();
                    try
                    {
                        serverUrl = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public int Timeout
        {
            get { return timeout; }
            set
            {
                // The raw value is compared before clamping. Example: with timeout at 600, setting
                // 700 counts as a change, clamps back to 600 and still raises OnChange.
                if (timeout != value)
                {
                    BeginUpdate();
                    try
                    {
                        // Clamped to 0..600: -5 becomes 0 and 900 becomes 600.
                        timeout = Math.Max(0, Math.Min(value, 600));
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName != value)
                {
                    BeginUpdate();
                    try
                    {
                        userName = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public string Password 
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    BeginUpdate();
                    try
                    {
                        password = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public bool UseWindowsAuthentication
        {
            get { return useWindowsAuthentication; }
            set
            {
                // Compares through the property getter, which returns the same field.
                if (UseWindowsAuthentication != value)
                {
                    BeginUpdate();
                    try
                    {
                        useWindowsAuthentication = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public bool IsAutoUpdate
        {
            get { return isAutoUpdate; }
            set
            {
                if (isAutoUpdate != value)
                {
                    BeginUpdate();
                    try
                    {
                        isAutoUpdate = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public bool IsAutoUpdateOnlyOnStartup
        {
            get { return isAutoUpdateOnlyOnStartup; }
            set
            {
                if (isAutoUpdateOnlyOnStartup != value)
                {
                    BeginUpdate();
                    try
                    {
                        isAutoUpdateOnlyOnStartup = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public int AutoUpdateMinutes
        {
            get { return autoUpdateMinutes; }
            set
            {
                if (autoUpdateMinutes != value)
                {
                    BeginUpdate();
                    try
                    {
                        // Clamped to 1..15: 0 becomes 1 and 30 becomes 15.
                        autoUpdateMinutes = Math.Max(1, Math.Min(15, value));
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public void Update()
        {
            // Raises a change notification even though no value has changed.
            OnChange();
        }

        protected override void AssignInternal(ConnectionOptions obj)
        {
            // obj must not be null; each value passes through its setter, including the clamps.
            ServerUrl = obj.ServerUrl;
            Timeout = obj.Timeout;
            UserName = obj.UserName;
            Password = obj.Password;
            UseWindowsAuthentication = obj.UseWindowsAuthentication;
            IsAutoUpdate = obj.IsAutoUpdate;
            IsAutoUpdateOnlyOnStartup = obj.IsAutoUpdateOnlyOnStartup;
            AutoUpdateMinutes = obj.AutoUpdateMinutes;
        }
    }
}

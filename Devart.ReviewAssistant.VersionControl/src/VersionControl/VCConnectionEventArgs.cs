/*
 * Carries event data about a version-control connection: the connection itself, fixed at
 * construction, plus optional log-on details, the error text from an earlier log-on attempt, and a
 * writable Cancel flag that defaults to false.
 */
using System;

namespace Devart.ReviewAssistant.VersionControl
{
    public class VCConnectionEventArgs : EventArgs
    {
        private VCConnection _Connection;
        private VCLogOnInfo _LogOnInfo;
        private string _PreviousLogOnError;
        private bool _Cancel;

        #region Constructors

        /// <summary>
        /// Sets only the connection, leaving LogOnInfo and PreviousLogOnError null and Cancel
        /// false.
        /// </summary>
        public VCConnectionEventArgs(VCConnection connection)
        {
            this.SetConnection(connection);
        }

        public VCConnectionEventArgs(VCConnection connection, VCLogOnInfo logOnInfo, string previousLogOnError)
        {
            this.SetConnection(connection);
            this.LogOnInfo = logOnInfo;
            this.PreviousLogOnError = previousLogOnError;
        }

        #endregion

        #region Properties

        public VCConnection Connection
        {
            get { return _Connection; }
        }

        /// <summary>
        /// This is the only place Connection is assigned, so the connection cannot change after
        /// either constructor runs.
        /// </summary>
        private void SetConnection(VCConnection value)
        {
            _Connection = value;
        }

        public VCLogOnInfo LogOnInfo
        {
            get { return _LogOnInfo; }
            set { _LogOnInfo = value; }
        }

        public string PreviousLogOnError
        {
            get { return _PreviousLogOnError; }
            set { _PreviousLogOnError = value; }
        }

        public bool Cancel
        {
            get { return _Cancel; }
            set { _Cancel = value; }
        }

        #endregion
    }
}

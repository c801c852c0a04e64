/*
 * Backs the connection options page by editing a copy of the shared connection options. On apply,
 * it copies that copy into the shared options and asks Storage to load data. Apply is allowed only
 * under CanConnect, while Storage is empty and not updating. Disconnecting needs Storage to hold
 * data and not be updating, so the two states exclude each other. The auto-update settings skip
 * apply and are written to both the copy and the shared options at once. A Storage update handler
 * clears the stored user name and password once data is loaded under Windows authentication.
 */
using System;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    public class ConnectionViewModel : StorageEntityViewModelBase<ConnectionOptions>
    {
        #region Fields

        private readonly OptionsViewModel _optionsViewModel;
        private ICommand _disconnectCommand;

        #endregion

        #region Properties
        public ConnectionViewModel(OptionsViewModel optionsViewModel)
            : base(ReviewAssistantOptions.Instance.ConnectionOptions)
        {
            _optionsViewModel = optionsViewModel;
            // OnStorageUpdated works on the shared options, not on Editable, so it acts regardless
            // of any unsaved edits on this page.
            Storage.Instance.Updated.AddHandler(this, OnStorageUpdated);
        }

        public OptionsViewModel Options
        {
            get { return _optionsViewModel; }
        }

        public ICommand DisconnectCommand
        {
            // The command is built once and reused; its availability is CanDisconnect, read again
            // on every CanExecute query.
            get { return _disconnectCommand ?? (_disconnectCommand = new DelegateCommand(() => CanDisconnect, Disconnect)); }
        }

        /// <summary>
        /// Url, Timeout, UserName, Password and UseWindowsAuthentication change only Editable; the
        /// shared options receive them only when ApplyEntity runs.
        /// </summary>
        public string Url
        {
            get { return Editable.ServerUrl; }
            set { Editable.ServerUrl = value; }
        }

        public int Timeout
        {
            get { return Editable.Timeout; }
            set { Editable.Timeout = value; }
        }

        public string UserName
        {
            get { return Editable.UserName; }
            set { Editable.UserName = value; }
        }

        public string Password
        {
            get { return Editable.Password; }
            set { Editable.Password = value; }
        }

        public bool UseWindowsAuthentication
        {
            get { return Editable.UseWindowsAuthentication; }
            set { Editable.UseWindowsAuthentication = value; }
        }

        public bool IsAutoUpdate
        {
            get { return Editable.IsAutoUpdate; }
            set
            {
                // Unlike the connection fields, the auto-update settings take effect at once on
                // both the copy and the shared options. The finally keeps BeginEntityUpdate and
                // EndEntityUpdate paired if an assignment throws.
                this.BeginEntityUpdate();
                try
                {
                    Editable.IsAutoUpdate = value;
                    Entity.IsAutoUpdate = value;
                }
                finally
                {
                    this.EndEntityUpdate();
                }
            }
        }

        public bool IsAutoUpdateOnlyOnStartup
        {
            get { return Editable.IsAutoUpdateOnlyOnStartup; }
            set
            {
                this.BeginEntityUpdate();
                try
                {
                    Editable.IsAutoUpdateOnlyOnStartup = value;
                    Entity.IsAutoUpdateOnlyOnStartup = value;
                }
                finally
                {
                    this.EndEntityUpdate();
                }
            }
        }

        public int AutoUpdateMinutes
        {
            get { return Editable.AutoUpdateMinutes; }
            set
            {
                this.BeginEntityUpdate();
                try
                {
                    Editable.AutoUpdateMinutes = value;
                    Entity.AutoUpdateMinutes = value;
                }
                finally
                {
                    this.EndEntityUpdate();
                }
            }
        }

        public override bool CanApplyEntity
        {
            // Applying is what connects, so it is allowed in exactly the state CanConnect
            // describes.
            get { return this.CanConnect; }
        }

        public bool CanConnect
        {
            get { return !Storage.Instance.IsInUpdate && Storage.Instance.IsEmpty; }
        }

        public bool CanDisconnect
        {
            get { return !Storage.Instance.IsInUpdate && !Storage.Instance.IsEmpty; }
        }

        #endregion

        #region Methods

        public override bool ContainEntity(ConnectionOptions entity)
        {
            throw new NotSupportedException();
        }

        public override bool Validate()
        {
            // && short-circuits, so Storage.CheckAndResolveChanges(true) runs only after base
            // validation passes, and a false result from it also fails validation.
            return base.Validate() && Storage.Instance.CheckAndResolveChanges(true);
        }

        protected override Contracts.OperationResult ApplyEntity()
        {
            // Trimming goes through the Url setter into Editable, so Assign copies the trimmed
            // value; for example " srv " becomes "srv".
            this.Url = this.Url.Trim();
            Entity.Assign(Editable);

            // Data is requested only after Assign, so the load uses the new server settings.
            Storage.Instance.GetData(true);

            this.UpdateAllProperties();
            
            return Contracts.OperationResult.Ok;
        }

        private void Disconnect()
        {
            // CheckAndResolveChanges(false) decides whether disconnecting may go on; when it
            // returns false the loaded data is kept.
            if (Storage.Instance.CheckAndResolveChanges(false))
            {
                Storage.Instance.ClearData();
                // A full collection and a wait for finalizers follow the clear, so objects
                // released by ClearData are reclaimed before the method returns.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private void OnStorageUpdated(object sender, StorageChangeEventArgs e)
        {
            var entity = ReviewAssistantOptions.Instance.ConnectionOptions;
            // Example: with Windows authentication on, data loaded and UserName "x", both UserName
            // and Password become empty. With no data loaded, or both already empty, nothing
            // changes.
            if (entity.UseWindowsAuthentication && !Storage.Instance.IsEmpty && (!String.IsNullOrEmpty(entity.UserName) || !String.IsNullOrEmpty(entity.Password)))
            {
                // BeginUpdate and EndUpdate bracket the two assignments on the shared options and
                // stay paired through the finally.
                entity.BeginUpdate();
                try
                {
                    entity.UserName = String.Empty;
                    entity.Password = String.Empty;
                }
                finally
                {
                    entity.EndUpdate();
                }
            }
        }
        #endregion
    }
}

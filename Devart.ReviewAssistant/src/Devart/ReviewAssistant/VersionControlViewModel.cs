/*
 * View model for the version-control options page. Setters write to the Editable copy of
 * VersionControlOptions inside BeginUpdate/EndUpdate, and ApplyEntity copies Editable onto the
 * stored Entity and refreshes every bound property.
 */
using System;
using System.Windows.Input;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
	public class VersionControlViewModel : StorageEntityViewModelBase<VersionControlOptions>
	{
		private readonly OptionsViewModel optionsViewModel;
		private ICommand clearCacheCommand;

		public VersionControlViewModel(OptionsViewModel optionsViewModel)
			: base(ReviewAssistantOptions.Instance.VersionControlOptions)
		{
			this.optionsViewModel = optionsViewModel;
		}

		public OptionsViewModel Options { get { return optionsViewModel; } }

		public ICommand ClearCacheCommand 
		{
			get
			{
				if (clearCacheCommand == null)
				{
					// Created once on first read. It is enabled only while Entity reports stored
					// logins, and it clears both the stored and editable caches between
					// BeginEntityUpdate and EndEntityUpdate, so the end call runs even if a clear
					// throws.
					clearCacheCommand = new DelegateCommand(() => Entity.AreLoginsStored,
					                                        () =>
						                                        {
							                                        BeginEntityUpdate();
							                                        try
							                                        {
								                                        Entity.ClearCache();
								                                        Editable.ClearCache();
							                                        }
							                                        finally
							                                        {
								                                        EndEntityUpdate();
							                                        }
						                                        });
				}
				return clearCacheCommand;
			}
		}

		public string SubversionPath
		{
			get { return Editable.SubversionPath; }
			set
			{
				// Skips the update when the path is still null and the new value is null or empty,
				// so an empty text box leaves an unset path null instead of "". The other three
				// tool paths use the same guard.
				if (Editable.SubversionPath != null || !string.IsNullOrEmpty(value))
				{
					BeginUpdate();
					try
					{
						Editable.SubversionPath = value;
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public string PerforcePath
		{
			get { return Editable.PerforcePath; }
			set
			{
				if (Editable.PerforcePath != null || !string.IsNullOrEmpty(value))
				{
					BeginUpdate();
					try
					{
						Editable.PerforcePath = value;
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public string MercurialPath
		{
			get { return Editable.MercurialPath; }
			set
			{
				if (Editable.MercurialPath != null || !string.IsNullOrEmpty(value))
				{
					BeginUpdate();
					try
					{
						Editable.MercurialPath = value;
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public string GitPath
		{
			get { return Editable.GitPath; }
			set
			{
				if (Editable.GitPath != null || !string.IsNullOrEmpty(value))
				{
					BeginUpdate();
					try
					{
						Editable.GitPath = value;
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public override bool ContainEntity(VersionControlOptions entity)
		{
			// Throws on every call.
			throw new NotSupportedException();
		}

		protected override OperationResult ApplyEntity()
		{
			// Copies editable values onto the stored options and refreshes bindings, then reports
			// Ok unconditionally.
			Entity.Assign(Editable);
			UpdateAllProperties();
			return OperationResult.Ok;
		}
	}
}

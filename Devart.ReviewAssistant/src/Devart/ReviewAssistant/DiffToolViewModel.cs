/*
 * Backs the diff tool options page by editing the comparer choice and the external tool command
 * and arguments on a copy of the shared diff tool options. Apply copies them into the shared
 * options after trimming both text fields. Choosing a different comparer also recomputes a warning
 * flag the view can bind to. Validation adds an error when an external tool is chosen without a
 * command.
 */
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    public class DiffToolViewModel : StorageEntityViewModelBase<DiffToolOptions>
    {
        private readonly OptionsViewModel optionsViewModel;
        /// <summary>
        /// Starts false and is recomputed only when ComparerType changes, so it reflects the last
        /// selection made through this view model.
        /// </summary>
        private bool isWarningTextBoxVisible;

        public DiffToolViewModel(OptionsViewModel optionsViewModel)
            : base(ReviewAssistantOptions.Instance.DiffToolOptions)
        {
            this.optionsViewModel = optionsViewModel;
        }

        public OptionsViewModel Options
        {
            get { return optionsViewModel; }
        }

        public DiffToolOptions.ComparerType ComparerType
        {
            get { return Editable.ComparisonType; }
            set
            {
                // Only a real change recomputes the warning and writes the copy; the warning is
                // set before the write.
                if (ComparerType != value)
                {
                    // The warning shows for an external tool, or for CodeCompare when the host reports
                    // version 10 (VsDiffExecutor opens the host's own diff viewer for it only above
                    // version 10); && binds tighter than ||.
                    IsWarningTextBoxVisible = value == DiffToolOptions.ComparerType.External || value == DiffToolOptions.ComparerType.CodeCompare && GlobalServiceProvider.GetService<IResourceManager>().GetVsVersion() == 10;
                    // The finally keeps BeginUpdate and EndUpdate paired if the write throws.
                    BeginUpdate();
                    try
                    {
                        Editable.ComparisonType = value;
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public bool IsWarningTextBoxVisible
        {
            get { return isWarningTextBoxVisible; }
            set
            {
                // A notification is raised only when the value actually changes.
                if (IsWarningTextBoxVisible != value)
                {
                    isWarningTextBoxVisible = value;
                    OnPropertyChanged("IsWarningTextBoxVisible");
                }
            }
        }

        public string ThirdPartyComparisonCommand
        {
            get { return Editable.ThirdPartyComparisonCommand; }
            set
            {
                // Written to the copy only; the shared options receive it when ApplyEntity runs.
                BeginUpdate();
                try
                {
                    Editable.ThirdPartyComparisonCommand = value;
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public string ThirdPartyComparisonArgs
        {
            get { return Editable.ThirdPartyComparisonArgs; }
            set
            {
                BeginUpdate();
                try
                {
                    Editable.ThirdPartyComparisonArgs = value;
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public override bool ContainEntity(DiffToolOptions entity)
        {
            throw new System.NotSupportedException();
        }

        public override bool Validate()
        {
            bool isNoErrors = base.Validate();
            // Base validation runs first and its result is kept. A blank command under External,
            // whitespace included, adds one more error instead of replacing the base ones.
            if (this.Editable.ComparisonType == DiffToolOptions.ComparerType.External && string.IsNullOrWhiteSpace(this.Editable.ThirdPartyComparisonCommand))
            {
                this.Errors.Add(new EntityViewModelError(Strings.ThirdPartyError));
                isNoErrors = false;
            }

            return isNoErrors;
            
        }

        protected override Contracts.OperationResult ApplyEntity()
        {
            // Null fields are left alone. Trimming goes through the setters, so ' diff.exe ' is
            // stored as 'diff.exe' in the copy before Assign copies it.
            if (ThirdPartyComparisonArgs != null)
                ThirdPartyComparisonArgs = ThirdPartyComparisonArgs.Trim();

            if (ThirdPartyComparisonCommand != null)
                ThirdPartyComparisonCommand = ThirdPartyComparisonCommand.Trim();

            Entity.Assign(Editable);

            UpdateAllProperties();

            return Contracts.OperationResult.Ok;
        }
    }
}

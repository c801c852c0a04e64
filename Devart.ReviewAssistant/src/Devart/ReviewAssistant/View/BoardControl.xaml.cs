using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Devart.ReviewAssistant.View;
using System.Windows.Controls.Primitives;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The root control in Review Assistant tool window.
    /// </summary>
    public partial class BoardControl : ToolWindowControl
    {
        /// <summary>
        /// Gets the instance of the <see cref="BoardControl"/> if it is already created; otherwise, <c>null</c>.
        /// </summary>
        /// <param name="forceCreate">Create a new instance even if it is not already created.</param>
        /// <returns>
        /// The (maybe newly created) instance of <see cref="BoardControl"/>.
        /// </returns>
        public static BoardControl GetInstance(bool forceCreate)
        {
            // Created lazily; with forceCreate false this returns null until some caller has
            // forced creation.
            if (instance == null)
            {
                if (forceCreate)
                    instance = new BoardControl();
            }

            return instance;
        }

        private static BoardControl instance;

        private BoardControl()
        {
            this.InitializeComponent();
            var viewModel = new BoardViewModel();
            this.DataContext = viewModel;
            // The toolbar, current review and comments controls share one CommentsViewModel, so
            // all three show the same state.
            this.layoutPanel.ReviewsControl = new ReviewsControl { DataContext = viewModel.ReviewsViewModel };
            this.layoutPanel.ReviewToolBar = new ReviewToolBar() { DataContext = viewModel.CommentsViewModel };
            this.layoutPanel.CurrentReviewControl = new CurrentReviewControl { DataContext = viewModel.CommentsViewModel };
            this.layoutPanel.CommentsControl = new CommentsControl { DataContext = viewModel.CommentsViewModel };

            HyperlinkHelper.FixHyperlinkEnabling(this.linkTextBlock);

            // Go to Reviews list on Backspace.
            this.KeyUp += (a, e) =>
            {
                // Only a bare Backspace navigates; with any modifier held the key is left alone.
                if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Windows)) != ModifierKeys.None)
                    return;

                // A child that has already handled the key keeps it.
                if (!e.Handled && e.Key == Key.Back)
                {
                    // In an editable text box Backspace deletes text; a read-only one still
                    // navigates back to the list.
                    TextBoxBase txb = e.OriginalSource as TextBoxBase;
                    if (txb != null && !txb.IsReadOnly)
                        return;
                    var vm = this.DataContext as BoardViewModel;
                    if (vm != null)
                    {
                        // Marking the event handled stops the bubbling KeyUp from reaching
                        // ancestor handlers.
                        e.Handled = true;
                        vm.ShowReviewListCommand.Execute(null);
                    }
                }
            };
        }
    }
}

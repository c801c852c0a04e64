namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The content of the Options tool window: one tab per option page.
    /// </summary>
    public partial class OptionsControl : TabbedToolWindowControl
    {
        public OptionsControl()
        {
            InitializeComponent();
            DataContext = new OptionsViewModel();
        }
    }
}

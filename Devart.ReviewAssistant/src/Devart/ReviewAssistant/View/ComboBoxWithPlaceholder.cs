using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Combo box that displays a placeholder when its text is empty.
    /// </summary>    
    public partial class ComboBoxWithPlaceholder : ComboBox
    {
        /// <summary>
        /// Initialization
        /// </summary>
        public ComboBoxWithPlaceholder()
        {
            this.InitializeComponent();

            // Focus and drop-down opening both clear the placeholder, so opening the list with the
            // mouse also clears it.
            this.GotFocus += this.ComboBoxWithPlaceholder_GotFocus;
            this.DropDownOpened += (sender, e) => this.GotFocus_Logic();
            this.LostFocus += (sender, e) => this.LostFocus_Logic();

            this.Loaded += this.ComboBoxWithPlaceholder_Loaded;
        }


        /// <summary>
        /// Dependency property with the watermark value
        /// </summary>   
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(ComboBoxWithPlaceholder), new PropertyMetadata(null));

        /// <summary>
        /// Property with the watermark value
        /// </summary>    
        public string DefaultText
        {
            get
            {
                return (string)this.GetValue(ComboBoxWithPlaceholder.DefaultTextProperty);
            }
            set
            {
                this.SetValue(ComboBoxWithPlaceholder.DefaultTextProperty, value);
            }
        }

        /// <summary>
        /// Indicates whether a watermark value is set
        /// </summary>   
        public bool HasDefaultText
        {
            get { return !string.IsNullOrEmpty(this.DefaultText); }
        }

        private void ComboBoxWithPlaceholder_Loaded(object sender, RoutedEventArgs e)
        {
            var control = sender as ComboBoxWithPlaceholder;
            // Shows the placeholder on load only when the control is not already being edited.
            if (!control.IsKeyboardFocusWithin)
                control.LostFocus_Logic();
        }

        private void ComboBoxWithPlaceholder_GotFocus(object sender, RoutedEventArgs e)
        {
            this.GotFocus_Logic();
        }


        /// <summary>
        /// Logic used when combobox get focus
        /// </summary>  
        private void GotFocus_Logic()
        {
            var textBox = VisualTreeHelpers.FindChild<TextBox>(this, (TextBox x) => x.Name == "PART_EditableTextBox");

            // The text is cleared only while it still equals the placeholder, so real input that
            // happens to differ is kept.
            if (HasDefaultText && textBox != null && textBox.Text == DefaultText)
            {
                // Cleared through Text rather than the inner box so the ComboBox value itself
                // becomes empty.
                Text = string.Empty;
                textBox.SetResourceReference(ForegroundProperty, ColorScheme.EnabledEditorForegroundKey);
            }
        }

        /// <summary>
        /// Logic used when the combobox loses focus
        /// </summary>  
        private void LostFocus_Logic()
        {
            var textBox = VisualTreeHelpers.FindChild<TextBox>(this, (TextBox x) => x.Name == "PART_EditableTextBox");

            // A null or empty DefaultText disables the placeholder entirely.
            if (HasDefaultText && textBox != null && string.IsNullOrEmpty(textBox.Text))
            {
                // The placeholder is written into the inner box, so the control's Text holds
                // DefaultText until focus clears it.
                textBox.Text = DefaultText;
                textBox.SetResourceReference(ForegroundProperty, ColorScheme.DisabledEditorForegroundKey);
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A text that is edited in place: its text box is the control's content.
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(EditableTextBlock), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly TextBox textBox;

        public EditableTextBlock()
        {
            textBox = new TextBox { TextWrapping = TextWrapping.Wrap, AcceptsReturn = true };
            textBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Content = textBox;
            GotKeyboardFocus += (sender, e) =>
            {
                if (e.NewFocus == this)
                    textBox.Focus();
            };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextBox TextBox
        {
            get { return textBox; }
        }
    }
}

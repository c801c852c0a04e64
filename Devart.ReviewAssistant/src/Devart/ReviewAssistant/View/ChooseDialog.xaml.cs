using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Devart.ReviewAssistant.View;
using System.Windows.Input;
using System.CodeDom.Compiler;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Interaction logic for ChooseDialog.xaml
    /// </summary>
    public partial class ChooseDialog : Window
    {
        /// <summary>
        /// One button per item. SelectedIndex stays -1 when the dialog closes through the cancel
        /// button, Escape or the close box. A defaultItem out of range, such as -1, leaves focus
        /// alone.
        /// </summary>
        public ChooseDialog(string title, string description, List<Tuple<string, ImageSource>> items, int defaultItem, int cancelItem)
            : base()
        {
            this.InitializeComponent();
            this.SelectedIndex = -1;
            this.Title = title;
            this.descriptionText.Text = description;
            
            for (int i = 0; i < items.Count; i++)
            {
                // The trailing line break adds an empty line below each option's text.
                var button = new Button { DataContext = new ChoiceItem { Text = items[i].Item1 + "\r\n", Image = items[i].Item2 } };
                this.itemPanel.Children.Add(button);
                if (i == cancelItem)
                    button.IsCancel = true;
                // Tag holds the index that the shared click handler reports.
                button.Tag = i;
                button.Click += (a, b) =>
                {
                    var clickedButton = (Button)a;
                    // The cancel button closes without a choice, leaving SelectedIndex at -1.
                    if (!clickedButton.IsCancel)
                        this.SelectedIndex = (int)clickedButton.Tag;
                    this.Close();
                };
            }

            // Focus is set in Loaded because a button cannot take keyboard focus before the window
            // is shown.
            this.Loaded += (a, b) =>
            {
                if (defaultItem >= 0 && defaultItem < this.itemPanel.Children.Count)
                {
                    var button = this.itemPanel.Children[defaultItem];
                    Keyboard.Focus(button);
                }

                // Because of some strange problems with VS dialogs (jump of dialog to the left side of screen when changing sizes [in VS 2012 IDE]),
                // we prevent dialog from changing its size after initial calculation. Min and max width must be equal to achieve this, we cannot bind those two properties to some other one.
                this.MinWidth = this.ActualWidth;
                this.MaxWidth = this.ActualWidth;
            };
        }

        public int SelectedIndex { get; private set; }

        private sealed class ChoiceItem
        {
            public string Text { get; set; }

            public ImageSource Image { get; set; }
        }
    }
}

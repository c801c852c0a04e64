/*
 * Presents a boolean as a two-item combo box whose texts and order can be set, keeping
 * SelectedIndex and the IsChecked dependency property in step both ways. Index 0 holds TrueText
 * when TrueFirst is set and FalseText otherwise. OptionChanged rebuilds the items when a text or
 * the order changes, IsCheckedChanged moves the selection, and OnSelectionChanged writes the
 * selection back to IsChecked. The two flags stop these handlers from feeding into each other.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
	public class ToggleComboBox : ComboBox
	{
		private bool selfChanged;
		private bool optionChanged;

		public ToggleComboBox()
		{
			// These strings equal the default FalseText and TrueText, so the list is right before
			// any option is set; OptionChanged runs only once a value changes.
			Items.Add(false.ToString(CultureInfo.InvariantCulture));
			Items.Add(true.ToString(CultureInfo.InvariantCulture));
			SelectedIndex = 0;
		}

		#region Properties

		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ToggleComboBox), new FrameworkPropertyMetadata(false, IsCheckedChanged));
		public static readonly DependencyProperty FalseTextProperty = DependencyProperty.Register("FalseText", typeof(string), typeof(ToggleComboBox), new FrameworkPropertyMetadata(false.ToString(CultureInfo.InvariantCulture), OptionChanged));
		public static readonly DependencyProperty TrueTextProperty = DependencyProperty.Register("TrueText", typeof(string), typeof(ToggleComboBox), new FrameworkPropertyMetadata(true.ToString(CultureInfo.InvariantCulture), OptionChanged));
		public static readonly DependencyProperty TrueFirstProperty = DependencyProperty.Register("TrueFirst", typeof(bool), typeof(ToggleComboBox), new FrameworkPropertyMetadata(false, OptionChanged));

		/// <summary>
		/// Gets or sets a value indicating whether this Devart.ReviewAssistant.View.ToggleComboBox is checked.
		/// </summary>
		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text that appears when the Devart.ReviewAssistant.View.ToggleComboBox is unchecked.
		/// </summary>
		public string FalseText
		{
			get { return (string)GetValue(FalseTextProperty); }
			set { SetValue(FalseTextProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text that appears when the Devart.ReviewAssistant.View.ToggleComboBox is checked.
		/// </summary>
		public string TrueText
		{
			get { return (string)GetValue(TrueTextProperty); }
			set { SetValue(TrueTextProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether show the true text first.
		/// </summary>
		public bool TrueFirst
		{
			get { return (bool)GetValue(TrueFirstProperty); }
			set { SetValue(TrueFirstProperty, value); }
		}
		#endregion

		protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (!optionChanged)
			{
				// Index 0 stands for TrueFirst's value: with TrueFirst false, index 0 gives false
				// and index 1 gives true.
				IsChecked = TrueFirst == (SelectedIndex == 0);
			}

			base.OnSelectionChanged(e);
		}

		private static void OptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var toggleComboBox = d as ToggleComboBox;
			
			if (toggleComboBox != null)
			{
				// Clearing the items drops the selection, and without this flag OnSelectionChanged
				// would write that passing state into IsChecked.
				toggleComboBox.optionChanged = true;
				
				try
				{
					toggleComboBox.Items.Clear();

					if (toggleComboBox.TrueFirst)
					{
						toggleComboBox.Items.Add(toggleComboBox.TrueText);
						toggleComboBox.Items.Add(toggleComboBox.FalseText);
					}
					else
					{
						toggleComboBox.Items.Add(toggleComboBox.FalseText);
						toggleComboBox.Items.Add(toggleComboBox.TrueText);
					}

					// The selection is rebuilt from the current IsChecked, so the value survives a
					// change of texts or order.
					toggleComboBox.SelectedIndex = toggleComboBox.IsChecked == toggleComboBox.TrueFirst ? 0 : 1;
				}
				finally
				{
					toggleComboBox.optionChanged = false;
				}
			}
		}

		private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var toggleComboBox = d as ToggleComboBox;
			
			if (toggleComboBox != null && !toggleComboBox.selfChanged)
			{
				// Setting SelectedIndex below re-enters through OnSelectionChanged, and the flag
				// keeps this callback from acting on the IsChecked write that follows.
				toggleComboBox.selfChanged = true;
				
				try
				{
					toggleComboBox.SelectedIndex = (bool)e.NewValue == toggleComboBox.TrueFirst ? 0 : 1;
				}
				finally
				{
					toggleComboBox.selfChanged = false;
				}
			}
		}
	}
}

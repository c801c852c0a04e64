/*
 * Code-behind for the toolbar that rearranges its two combo boxes by available width and shows the
 * view model's clipboard URL as a hyperlink in a tooltip. The size handler feeds UpdateLayoutMode,
 * which moves the boxes between DefaultLayoutGrid and WideLayoutGrid only when the width crosses
 * the threshold. A ToolbarViewModel data context runs OnClipboardUrlChanged at once and again on
 * each ClipboardUrlChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ToolbarControl.xaml
	/// </summary>
	public partial class ToolbarControl : DisposableControl
	{
		private readonly Thickness fourColumnLayoutMargin;
		private readonly Thickness twoColumnLayoutMargin;
		private bool isTwoColumnModeAllowed;

		private readonly GridLength autoGridLength = new GridLength(1, GridUnitType.Auto);
		private readonly GridLength starGridLength = new GridLength(1, GridUnitType.Star);

		public ToolbarControl()
		{
			// Hooked before InitializeComponent, so a DataContext assigned while the XAML loads
			// also triggers it; each new ToolbarViewModel gets its own subscription and an
			// immediate refresh.
			DataContextChanged += (sender, e) =>
			{
				var viewModel = DataContext as ToolbarViewModel;
				if (viewModel != null)
				{
					viewModel.ClipboardUrlChanged += (obj, args) => OnClipboardUrlChanged();
					OnClipboardUrlChanged();
				}
			};

			InitializeComponent();

			// Read after InitializeComponent, so this is the margin from the XAML; the two-column
			// margin keeps its left edge, sets right to 15 and clears top and bottom.
			fourColumnLayoutMargin = SecondComboBox.Margin;
			twoColumnLayoutMargin = new Thickness(fourColumnLayoutMargin.Left, 0, 15, 0);
		}

		private void UpdateLayoutMode(double width)
		{
			// The flag starts false, so widths up to 900 leave the XAML layout as it is; 901 moves
			// both boxes to star-width columns 1 and 2 of WideLayoutGrid, and 900 moves them back
			// to columns 0 and 1 of DefaultLayoutGrid.
			bool isNewTwoColumnModeAllowed = width > 900;
			if (isTwoColumnModeAllowed != isNewTwoColumnModeAllowed)
			{
				isTwoColumnModeAllowed = isNewTwoColumnModeAllowed;

				if (isTwoColumnModeAllowed)
				{
					// Each box is removed from its grid before being added to the other, because a
					// WPF element can have only one parent.
					DefaultLayoutGrid.Children.Remove(FirstComboBox);
					DefaultLayoutGrid.Children.Remove(SecondComboBox);
					WideLayoutGrid.Children.Add(FirstComboBox);
					WideLayoutGrid.Children.Add(SecondComboBox);
					Grid.SetColumn(FirstComboBox, 1);
					Grid.SetColumn(SecondComboBox, 2);
					WideLayoutGrid.ColumnDefinitions[1].Width = starGridLength;
					WideLayoutGrid.ColumnDefinitions[2].Width = starGridLength;

					SecondComboBox.Margin = twoColumnLayoutMargin;
				}
				else
				{
					WideLayoutGrid.Children.Remove(FirstComboBox);
					WideLayoutGrid.Children.Remove(SecondComboBox);
					DefaultLayoutGrid.Children.Add(FirstComboBox);
					DefaultLayoutGrid.Children.Add(SecondComboBox);
					Grid.SetColumn(FirstComboBox, 0);
					Grid.SetColumn(SecondComboBox, 1);
					WideLayoutGrid.ColumnDefinitions[1].Width = autoGridLength;
					WideLayoutGrid.ColumnDefinitions[2].Width = autoGridLength;

					SecondComboBox.Margin = fourColumnLayoutMargin;
				}
			}
		}

		private void OnClipboardUrlChanged()
		{
			try
			{
				var viewModel = DataContext as ToolbarViewModel;
				
				if (viewModel != null)
				{
					if (string.IsNullOrEmpty(viewModel.ClipboardUrl))
					{
						ClipboardToolTip.Visibility = Visibility.Collapsed;
					}
					else
					{
						// If the named text block is not found, the tooltip keeps its current
						// visibility.
						var textBlock = PanelLocator.FindChild<TextBlock>(ClipboardToolTip.ToolTipContent, "textblock");
						
						if (textBlock != null)
						{
							textBlock.Inlines.Clear();

							Hyperlink hyperlink = new Hyperlink(new Run(viewModel.ClipboardUrl));
							// new Uri throws on a string that is not an absolute URI; the catch
							// below reports that instead of letting it escape the event.
							hyperlink.NavigateUri = new Uri(viewModel.ClipboardUrl);
							hyperlink.Command = viewModel.NavigateToClipboardUrlCommand;
							textBlock.Inlines.Add(hyperlink);
							textBlock.ToolTip = viewModel.ClipboardUrl;

							ClipboardToolTip.Visibility = Visibility.Visible;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, "Error during clipboard URL analysys.");
			}
		}

		private void ToolBar_Loaded(object sender, RoutedEventArgs e)
		{
			ToolBar toolBar = sender as ToolBar;
			
			if (toolBar != null)
			{
				// Hides the overflow area of the toolbar's template when it is found.
				FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
				
				if (overflowGrid != null)
				{
					overflowGrid.Visibility = Visibility.Collapsed;
				}
			}
		}

		private void MainPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateLayoutMode(e.NewSize.Width);
		}
	}
}

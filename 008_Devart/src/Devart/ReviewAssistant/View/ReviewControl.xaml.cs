using System.Windows;
using System.Windows.Controls;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ReviewControl.xaml
	/// </summary>
	public partial class ReviewControl
	{
		public ReviewControl()
		{
			InitializeComponent();
			// IsTextSetting marks text written by the view model, so only typing by hand sets the
			// flag; clearing the box to empty resets it to false.
			TitleTextBlock.TextBox.TextChanged += (a, b) =>
			{
				ReviewViewModel review = DataContext as ReviewViewModel;
				if (review != null && !review.IsTextSetting)
				{
					review.IsReviewTitleSetManually = !string.IsNullOrEmpty(((TextBox)b.Source).Text);
				}
			};
			DescriptionTextBlock.TextBox.TextChanged += (a, b) =>
			{
				ReviewViewModel review = DataContext as ReviewViewModel;
				if (review != null && !review.IsTextSetting)
				{
					review.IsDescriptionSetManually = !string.IsNullOrEmpty(((TextBox)b.Source).Text);
				}
			};
		}
	}
}

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.WorkItems;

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

		/// <summary>
		/// Adds a reviewer row whose user is yet to be chosen.
		/// </summary>
		private void AddReviewerLink_Click(object sender, RoutedEventArgs e)
		{
			ReviewViewModel review = DataContext as ReviewViewModel;
			if (review != null)
				review.Participants.Reviewers.AddNewParticipant();
		}

		/// <summary>
		/// The files selected in a repository's list are the ones its file commands work on.
		/// </summary>
		private void FileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox fileList = (ListBox)sender;
			ReviewRepositoryViewModel repository = fileList.DataContext as ReviewRepositoryViewModel;
			if (repository != null)
				repository.SelectedItems = fileList.SelectedItems.OfType<FileItemViewModel>().ToList();
		}

		/// <summary>
		/// A double-click on a file compares it, as the list's Compare does; each entry marks the
		/// mouse press handled, so the list itself never sees the double-click.
		/// </summary>
		private void FileItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			ReviewRepositoryViewModel repository = ItemsControl.ItemsControlFromItemContainer((ListBoxItem)sender).DataContext as ReviewRepositoryViewModel;
			if (repository != null && repository.CompareFilesCommand.CanExecute(null))
				repository.CompareFilesCommand.Execute(null);
		}

		private void WorkItemButton_Click(object sender, RoutedEventArgs e)
		{
			WorkItem workItem = ((FrameworkElement)sender).DataContext as WorkItem;
			if (workItem != null)
				WorkItemService.NavigateToWorkItem(workItem);
		}
	}
}

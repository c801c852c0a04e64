/*
 * Code-behind for the user list that keeps a selection when users are added or removed. Before a
 * removal it records a neighbouring user, and after the removal it selects and scrolls to that
 * user. A newly added user is selected by its Id.
 */
using System;
using System.Windows;
using Devart.Common;
using Devart.ReviewAssistant.Models;
using static Devart.ReviewAssistant.Store.ChangeContexts;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for UsersControl.xaml
	/// </summary>
	public partial class UsersControl : DisposableControl
	{
		private GuidSelectableItemIdentifier scrollIdentifier;

		public UsersControl()
		{
			InitializeComponent();

			Users.ItemAdding += DataItemAdding;

			DataContextChanged += (sender, e) =>
			{
				var viewModel = DataContext as UsersViewModel;
				if (viewModel != null)
				{
					viewModel.UserRemoving += (obj, args) =>
					{
						var model = DataContext as UsersViewModel;

						if (model != null && args.Param != null)
						{
							// The next user is preferred and the previous one is used for the last
							// item; with three users, removing index 2 picks index 1. A single
							// user leaves no neighbour to record.
							int userIndex = model.IndexOf(args.Param);
							if (userIndex < model.Entities.Count - 1)
							{
								scrollIdentifier = new GuidSelectableItemIdentifier(model.Entities[userIndex + 1].Editable.Id);
							}
							else if (userIndex > 0)
							{
								scrollIdentifier = new GuidSelectableItemIdentifier(model.Entities[userIndex - 1].Editable.Id);
							}
						}
						
					};

					viewModel.UserRemoved += (obj, args) =>
					{
						// Selects the recorded neighbour only after removal, when the list box has
						// dropped the removed item.
						if (scrollIdentifier != null)
						{
							UserListBox.Select(scrollIdentifier);
							UserListBox.ScrollIntoView(UserListBox.SelectedItem);
						}
					};
				}
			};
		}

		private void DataItemAdding(object sender, ParamEventArgs<User> args)
		{
			if (args.Param != null)
			{
				UserListBox.SelectByIdentifier(new GuidSelectableItemIdentifier(args.Param.Id));
			}
		}
	}
}

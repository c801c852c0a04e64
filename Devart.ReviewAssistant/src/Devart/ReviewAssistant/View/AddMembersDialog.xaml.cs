/*
 * Code-behind for a dialog that lists users in a grid, filters them with a search box and hands
 * back the chosen users through SelectedUsers. Users are wrapped in UserInfo rows and shown
 * through their default collection view, which is where the filter is set. An empty list shows an
 * admin or non-admin hint. The Add button and double-click close with DialogResult true, while the
 * options link opens the users options page and closes with a null result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for AddMembersDialog.xaml
	/// </summary>
	public partial class AddMembersDialog
	{
		/// <summary>
		/// Grid row: Name shows the user's FullName and Login shows the user's Name.
		/// </summary>
		public class UserInfo
		{
			public UserInfo(User user)
			{
				User = user;
			}

			public User User { get; private set; }

			public string Name
			{
				get { return User.FullName; }
			}

			public string Login
			{
				get { return User.Name; }
			}
		}

		private List<User> selectedUsers;
		/// <summary>
		/// Stays null unless the dialog closed through Add or double-click.
		/// </summary>
		public List<User> SelectedUsers
		{
			get { return selectedUsers; }
		}
		
		private ICollectionView itemsSource;

		public AddMembersDialog(List<User> users)
		{
			InitializeComponent();
			UpdateItemsSource(users);
			FocusHelper.Focus(UsersGrid, true);
			SearchTextBox.TextChanged += SearchBoxTextChanged;
			UsersGrid.SelectionChanged += (sender, e) =>
				{
					AddButton.IsEnabled = UsersGrid.SelectedItems.Count > 0;
				};
		}

		public void UpdateItemsSource(List<User> users)
		{
			var userInfos = users.ConvertAll(u => new UserInfo(u));
			itemsSource = CollectionViewSource.GetDefaultView(userInfos);

			// With no users, the hint matches the current user's admin flag; if there is no
			// current user, both hints keep their visibility.
			if (users.Count == 0)
			{
				var currentUser = Storage.Instance.CurrentUser;
				if (currentUser != null)
				{
					if (currentUser.IsAdmin)
					{
						AdminHint.Visibility = Visibility.Visible;
						NonAdminHint.Visibility = Visibility.Collapsed;
					}
					else
					{
						NonAdminHint.Visibility = Visibility.Visible;
						AdminHint.Visibility = Visibility.Collapsed;
					}
				}
			}
			else
			{
				AdminHint.Visibility = Visibility.Collapsed;
				NonAdminHint.Visibility = Visibility.Collapsed;
			}

			UsersGrid.ItemsSource = itemsSource;
		}

		void SearchBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			var filter = SearchTextBox.Text;
			if (string.IsNullOrEmpty(filter))
			{
				itemsSource.Filter = null;
			}
			else
			{
				filter = filter.ToLowerInvariant();
				// Case-insensitive substring match on full name or login; for example, "ann"
				// matches the login "Ann.K".
				itemsSource.Filter = x =>
				                     	{
				                     		var ui = x as UserInfo;
				                     		return ui != null && (ui.Name.ToLowerInvariant().Contains(filter) ||
				                     		                      ui.Login.ToLowerInvariant().Contains(filter));
				                     	};
			}
		}

		private void OnSearchTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Enter moves focus to the grid only when it has rows, and is marked handled either
			// way.
			if (e.Key == Key.Return)
			{
				if (UsersGrid.Items.Count > 0)
					FocusHelper.Focus(UsersGrid, true);
				e.Handled = true;
			}
		}

		private void OnAddButtonClick(object sender, RoutedEventArgs e)
		{
			selectedUsers = new List<User>();
			// Selected rows are unwrapped back to User objects in the grid's selection order.
			foreach (UserInfo ui in UsersGrid.SelectedItems)
			{
				selectedUsers.Add(ui.User);
			}
			DialogResult = true;
			Close();
		}

		private void OnOptionsLinkClick(object sender, RoutedEventArgs e)
		{
			var action = ActionsManager.Get<ShowOptionsAction>();
			action.Execute(typeof(UsersControl));
			DialogResult = null;
			Close();
		}

		private void OnDataGridMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (UsersGrid.SelectedItem != null)
			{
				// Double-click returns only the current item, even when more rows are selected.
				selectedUsers = new List<User> {((UserInfo)UsersGrid.SelectedItem).User};
				DialogResult = true;
				Close();
			}
		}
	}
}

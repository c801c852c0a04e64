/*
 * Shows one review participant and lets the user choose its user from a combo box in the template,
 * passing choices to the IEditParticipant in the DataContext. Enter, or a click on the name label,
 * puts an editable participant into edit mode. Inside the combo box, Enter applies the selected
 * user and Escape cancels. Leaving the combo box applies the current selection, and selecting a
 * different user marks the review dirty. All combo box and label wiring happens on Loaded, once
 * those template parts can be found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.View
{
	public class ReviewParticipantBaseControl : EntityContentControl
	{
		/// <summary>
		/// Set on Loaded from the first ComboBox descendant; the handlers that read it are attached
		/// only after it is found.
		/// </summary>
		private ComboBox comboBox;

		/// <summary>
		/// The link that gets focus after Enter or Escape in the combo box, but only when the
		/// participant had no user before the key was pressed.
		/// </summary>
		public static readonly DependencyProperty AddLinkProperty =
			DependencyProperty.Register("AddLink", typeof(LinkButton), typeof(ReviewParticipantBaseControl),
			new FrameworkPropertyMetadata(null));
		/// <summary>
		/// Gets or sets the add link.
		/// </summary>
		/// <value>
		/// The add link.
		/// </value>
		public LinkButton AddLink
		{
			get { return (LinkButton)GetValue(AddLinkProperty); }
			set { SetValue(AddLinkProperty, value); }
		}

		public ReviewParticipantBaseControl()
		{
			Style = ResourceHelper.GetResource("BaseLockedControlStyle")["ReviewParticipantBaseStyle"] as Style;

			KeyDown += (a, b) =>
			{
				IEditParticipant participant = DataContext as IEditParticipant;
				// Only a plain Enter with no modifier switches into edit mode, and only when the
				// participant allows changes and is not already editing.
				if (b.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None && participant != null && participant.CanModifyEntity &&
					!participant.IsInEditMode)
				{
					participant.IsInEditMode = true;
				}
			};

			Loaded += (a, b) =>
			{
				ComboBox comboBox = this.GetDescendantByType<ComboBox>();
				if (comboBox != null)
				{
					this.comboBox = comboBox;
					this.comboBox.KeyDown += (aa, bb) =>
					{
						var participant = DataContext as IEditParticipant;
						if (participant == null || !participant.CanModifyEntity)
						{
							return;
						}
						// Read before ApplyUser, so it records whether the row was userless before
						// this key, for example a newly added reviewer row.
						bool noUser = !participant.CurrentUserId.HasValue;
						bool focusAdd = false;
						if (bb.Key == Key.Return && this.comboBox.SelectedIndex >= 0)
						{
							UserPresentationViewModel userModel = this.comboBox.SelectedItem as UserPresentationViewModel;
							if (userModel != null && userModel.Item != null)
							{
								participant.ApplyUser(userModel.Item);
								focusAdd = AddLink != null && noUser;
								if (Keyboard.Modifiers == ModifierKeys.None)
								{
									// With a modifier such as Ctrl held, the key is applied but
									// left unhandled, so it keeps routing.
									bb.Handled = true;
								}
							}
						}
						else if (bb.Key == Key.Escape)
						{
							participant.Cancel();
							focusAdd = AddLink != null && noUser;
							bb.Handled = true;
						}
						if (focusAdd)
						{
							FocusHelper.Focus(AddLink, true);
						}
					};
					this.comboBox.SelectionChanged += OnEditComboSelectionChanged;
					// The same handler serves both the preview and the bubbling focus-loss events.
					this.comboBox.PreviewLostKeyboardFocus += OnEditComboLostKeyboardFocus;
					this.comboBox.LostKeyboardFocus += OnEditComboLostKeyboardFocus;
				}

				// The name label is found by its Tag, not by type; a click on it enters edit mode.
				var label = this.GetDescendantBy<DockPanel>(c => c.Tag != null && c.Tag.ToString() == "StaticNameLabel");
				if (label != null)
				{
					label.MouseLeftButtonUp += OnLabelMouseLeftButtonUp;
				}
			};
		}

		private void OnEditComboSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IEditParticipant participant = DataContext as IEditParticipant;
			if (participant == null)
			{
				return;
			}
			UserPresentationViewModel userModel = comboBox.SelectedItem as UserPresentationViewModel;
			// Reselecting the current user leaves the review clean; a different user, a non-user
			// item or no selection marks it dirty.
			if (userModel != null && userModel.Item != null && participant.CurrentUserId == userModel.Item.Id)
			{
				return;
			}
			participant.Review.IsDirty = true;
		}

		private void OnLabelMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			IEditParticipant participant = DataContext as IEditParticipant;
			if (participant != null && participant.CanModifyEntity)
			{
				participant.IsInEditMode = true;
			}
		}

		private void OnEditComboLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			ComboBox focusComboBox = (e.NewFocus as DependencyObject).GetParent<ComboBox>();
			// Focus moving onto the combo box, or onto an element whose ComboBox parent is this
			// one, is not treated as leaving it.
			if (focusComboBox == comboBox || e.NewFocus == comboBox)
			{
				return;
			}
			var participant = DataContext as IEditParticipant;
			if (participant == null || !participant.IsInEditMode)
			{
				return;
			}
			IEditParticipant target = DataContext as IEditParticipant;

			User user = null;
			if (comboBox.SelectedIndex >= 0)
			{
				UserPresentationViewModel userModel = comboBox.SelectedItem as UserPresentationViewModel;
				if (userModel != null)
				{
					user = userModel.Item;
				}
			}
			// A null user is applied only if the participant allows it; otherwise nothing changes
			// and the event stays unhandled.
			if (target != null && (user != null || target.AllowNullUsers))
			{
				target.ApplyUser(user);
				e.Handled = true;
			}
		}
	}
}

/*
 * A WPF link-style control over a list of drop-down items: it shows its own Text, or the
 * alternative text of the one visible item, and on click or key either runs that single item or
 * opens a context menu of the visible items. Assigning Items subscribes to the collection and, for
 * notifying collections, to each item's Changed event, with items tracked by weak reference. Every
 * change re-runs UpdateState, which recomputes the visible count, the single item, enabled state,
 * text and arrow. All input handlers end in ExecuteMenu. UpdateState does nothing before the
 * control is loaded, so the Loaded handler repeats it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	[ContentProperty("Items")]
	public partial class DropDownLink
	{
		/// <summary>
		/// Holds the previous key so that auto-repeated Return presses run the menu only once, and
		/// Space fires only on a KeyUp that directly follows its own KeyDown.
		/// </summary>
		private Key _lastKeyDown;
		/// <summary>
		/// Button pressed on this control; MouseUp acts only on a release of the same button, then
		/// clears it.
		/// </summary>
		private MouseButton? _mouseDown;
		/// <summary>
		/// Non-null only when exactly one item is visible.
		/// </summary>
		private IDropDownItem _singleItem;
		private int _visibleItemCount;
		/// <summary>
		/// Items whose Changed event is subscribed, kept so DetachItems can unsubscribe them later.
		/// </summary>
		private List<WeakReference> _weakItems = new List<WeakReference>();

		public DropDownLink()
		{
			// The Items callback runs here, before InitializeComponent, but its UpdateState call
			// returns early because the control is not yet loaded, so the named parts are not
			// touched.
			this.Items = new ObservableCollection<IDropDownItem>();
			this.InitializeComponent();

			this.MouseDown += (a, b) =>
			{
				b.Handled = true;
				this._mouseDown = b.ChangedButton;
				// With several visible items, a left press opens the menu at once; a single item
				// runs on release instead.
				if (this._visibleItemCount > 1 && b.ChangedButton == MouseButton.Left && this.IsMouseOver)
				{
					this.ExecuteMenu();
				}
			};

			this.MouseUp += this.DropDownLink_MouseUp;

			this.KeyDown += (a, b) =>
			{
				if (b.Key == Key.Return && this._lastKeyDown != Key.Return)
				{
					this.ExecuteMenu();
				}
				this._lastKeyDown = b.Key;
			};
			this.KeyUp += (a, b) =>
			{
				if (b.Key == Key.Space && this._lastKeyDown == Key.Space)
				{
					this.ExecuteMenu();
				}
				this._lastKeyDown = Key.None;
			};

			this.Loaded += (a, b) =>
			{
				this.UpdateState();
			};
			this.UpdateState();
		}

		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(IList), typeof(DropDownLink), new PropertyMetadata(null, (a, b) =>
		{
			var control = a as DropDownLink;
			if (control != null)
			{
				// Item subscriptions are made only for collections implementing
				// INotifyCollectionChanged; a plain IList is still read by UpdateState, but its
				// items' changes are not followed.
				control.BindingItems(b.OldValue as IList, b.NewValue as IList);
				control.UpdateState();
			}
		}));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DropDownLink), new PropertyMetadata(null, (a, b) =>
		{
			var control = a as DropDownLink;
			if (control != null)
			{
				control.UpdateState();
			}
		}));

		public static readonly DependencyProperty ForceShowDropDownProperty = DependencyProperty.Register("ForceShowDropDown", typeof(bool), typeof(DropDownLink), new PropertyMetadata(false));

		public IList Items
		{
			get
			{
				return (IList)this.GetValue(ItemsProperty);
			}
			set
			{
				this.SetValue(ItemsProperty, value);
			}
		}

		public bool ForceShowDropDown
		{
			get
			{
				return (bool)this.GetValue(ForceShowDropDownProperty);
			}
			set
			{
				this.SetValue(ForceShowDropDownProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)this.GetValue(TextProperty);
			}
			set
			{
				this.SetValue(TextProperty, value);
			}
		}

		private void BindingItems(IList oldItems, IList newItems)
		{
			var oldCollectionChanging = oldItems as INotifyCollectionChanged;
			if (oldCollectionChanging != null)
			{
				oldCollectionChanging.CollectionChanged -= this.Items_CollectionChanged;
				this.DetachItems();
			}
			var newCollectionChanging = newItems as INotifyCollectionChanged;
			if (newCollectionChanging != null)
			{
				newCollectionChanging.CollectionChanged += this.Items_CollectionChanged;
				this.AttachItems(newItems);
			}
		}

		private void DetachItems()
		{
			foreach (var wr in this._weakItems)
			{
				if (wr.IsAlive)
				{
					var item = (IDropDownItem)wr.Target;
					item.Changed -= this.DropDownItem_Changed;
					var fe = item as FrameworkElement;
					if (fe != null)
					{
						BindingOperations.ClearBinding(fe, FrameworkElement.DataContextProperty);
					}
				}
			}
			this._weakItems.Clear();
		}

		private void AttachItems(IList items)
		{
			if (items != null)
			{
				// Every element must be an IDropDownItem or the cast throws.
				foreach (IDropDownItem item in items)
				{
					item.Changed += this.DropDownItem_Changed;
					this._weakItems.Add(new WeakReference(item));
					var fe = item as FrameworkElement;
					if (fe != null)
					{
						var binding = new Binding("DataContext");
						binding.Source = this;
						binding.Mode = BindingMode.OneWay;
						fe.SetBinding(FrameworkElement.DataContextProperty, binding);
					}
				}
			}
		}

		private void Items_CollectionChanged(object sender, EventArgs e)
		{
			// Any change resubscribes the whole list rather than applying the delta.
			this.DetachItems();
			this.AttachItems(sender as IList);
			this.UpdateState();
		}

		private void DropDownItem_Changed(object sender, EventArgs e)
		{
			this.UpdateState();
		}

		private void DropDownLink_MouseUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			// Example: left press then right release does nothing, and _mouseDown stays set until
			// a matching release.
			if (this._mouseDown == e.ChangedButton)
			{
				this._mouseDown = null;
				if (this.IsMouseOver)
				{
					// A single item runs on left release; with several items the right release
					// opens the menu, since the left press has already done so.
					if (this._singleItem != null && e.ChangedButton == MouseButton.Left)
					{
						this.ExecuteMenu();
					}
					else if (this._visibleItemCount > 1 && e.ChangedButton == MouseButton.Right)
					{
						this.ExecuteMenu();
					}
				}
			}
		}

		private void UpdateState()
		{
			if (!this.IsLoaded)
			{
				return;
			}
			this._visibleItemCount = 0;
			this._singleItem = null;
			var enabledItems = 0;
			if (this.Items != null)
			{
				foreach (IDropDownItem item in this.Items)
				{
					if (item.IsVisible)
					{
						this._visibleItemCount++;
						// Example: visible items A then B give A after the first, then null once
						// the count reaches 2, and it stays null for later items.
						this._singleItem = this._visibleItemCount == 1 ? item : null;
						if (item.IsEnabled)
						{
							enabledItems++;
						}
					}
				}
			}
			// Disabled when no visible item is enabled, including an empty or null Items.
			this.IsEnabled = enabledItems > 0;
			// ForceShowDropDown keeps Text and the arrow even when only one item is visible.
			if (this.ForceShowDropDown || this._singleItem == null)
			{
				this.displayText.Text = this.Text;
			}
			else
			{
				this.displayText.Text = this._singleItem.AlternativeText;
			}
			this.arrow.Visibility = (this._visibleItemCount > 1 && enabledItems > 0) || this.ForceShowDropDown ? Visibility.Visible : Visibility.Collapsed;
		}

		private void ExecuteMenu()
		{
			try
			{
				if (this._visibleItemCount == 0)
				{
					return;
				}
				Keyboard.Focus(this.displayText);
				if (this._singleItem != null && !this.ForceShowDropDown)
				{
					this._singleItem.Execute();
				}
				else
				{
					var menu = new ContextMenu();
					if (MenuListening.GetIsActive(this))
					{
						MenuListening.SetIsActive(menu, true);
					}
					foreach (IDropDownItem item in this.Items)
					{
						if (item.IsVisible)
						{
							var menuItem = new MenuItem();
							// Underscores are doubled so WPF shows them literally instead of
							// treating them as access-key markers.
							menuItem.Header = (item.Text ?? string.Empty).Replace("_", "__");
							menuItem.IsEnabled = item.IsEnabled;
							menuItem.Click += (a, b) => { item.Execute(); };
							menu.Items.Add(menuItem);
						}
					}
					menu.Placement = PlacementMode.Bottom;
					menu.PlacementTarget = this;
					menu.IsOpen = true;
				}
			}
			catch (Exception ex)
			{
				// Failures from running an item or building the menu go to the shared handler
				// instead of escaping the input event.
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
			}
		}
	}
}

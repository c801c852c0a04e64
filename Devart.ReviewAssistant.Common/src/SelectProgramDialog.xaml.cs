/*
 * Shows a modal list of running programs, one per pipe identifier whose process can still be
 * found, and returns the identifier the user picks. SelectCommandHandler builds the dialog, fills
 * it through SetItems, and reads the selected item after ShowDialog returns. The click,
 * double-click and selection handlers only close the dialog or toggle the Open button. Cancelling
 * throws OperationCanceledException instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using Devart.Common.Ipc;

namespace Devart.ReviewAssistant.Common {
	/// <summary>
	/// Interaction logic for SelectProgramDialog.xaml
	/// </summary>
	public partial class SelectProgramDialog {
		private SelectProgramDialog() {
			InitializeComponent();
		}

		/// <summary>
		/// A list entry that keeps its pipe identifier next to the window title it displays;
		/// ToString returns that title.
		/// </summary>
		sealed class SelectProgramDialogProgramItem : ListBoxItem {
			private PipeIdentifier _commandHandler;

			public SelectProgramDialogProgramItem() { }

			public PipeIdentifier GetCommandHandler() {
				return _commandHandler;
			}

			public void SetCommandHandler(PipeIdentifier commandHandler) {
				_commandHandler = commandHandler;
			}

			public override string ToString() {
				return this.Content.ToString();
			}
		}

		/// <summary>
		/// Throws InvalidOperationException if the dialog is confirmed with nothing selected, and
		/// OperationCanceledException if it is closed any other way.
		/// </summary>
		public static PipeIdentifier SelectCommandHandler(IList<PipeIdentifier> activeCommandHandlers) {
			SelectProgramDialog dialog = new SelectProgramDialog();
			dialog.SetItems(activeCommandHandlers);
			if (dialog.ShowDialog().Value) {
				if (dialog.OpenProgramsListBox.SelectedItem != null) {
					return ((SelectProgramDialogProgramItem)dialog.OpenProgramsListBox.SelectedItem).GetCommandHandler();
				} else {
					throw new InvalidOperationException();
				}
			} else {
				throw new OperationCanceledException();
			}
		}

		private void SetItems(IList<PipeIdentifier> activeCommandHandlers) {
			List<SelectProgramDialogProgramItem> programItemList = new List<SelectProgramDialogProgramItem>();
			foreach (PipeIdentifier commandHandler in activeCommandHandlers) {
				SelectProgramDialogProgramItem programItem = new SelectProgramDialogProgramItem();
				programItem.SetCommandHandler(commandHandler);
				Process process;
				try {
					// Identifiers whose process has exited or cannot be found are skipped, so the
					// list can be shorter than the input, or even empty.
					process = Process.GetProcessById(commandHandler.ProcessId);
				} catch (InvalidOperationException) {
					continue;
				} catch (ArgumentException) {
					continue;
				}
				programItem.Content = process.MainWindowTitle;
				programItemList.Add(programItem);
			}
			// Sorts entries by window title, case-sensitively, using the current culture.
			programItemList.Sort(delegate(SelectProgramDialogProgramItem x, SelectProgramDialogProgramItem y) {
				return String.Compare(x.Content.ToString(), y.Content.ToString(), false, CultureInfo.CurrentCulture);
			});
			OpenProgramsListBox.ItemsSource = programItemList;
		}

		private void OpenButtonClick(object sender, System.Windows.RoutedEventArgs e) {
			this.DialogResult = true;
		}

		private void OpenProgramsListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// A double-click that leaves nothing selected keeps the dialog open.
			if (OpenProgramsListBox.SelectedItem != null) {
				this.DialogResult = true;
			}
		}

		private void OpenProgramsListBoxSelectionChanged(object sender, SelectionChangedEventArgs e) {
			OpenButton.IsEnabled = OpenProgramsListBox.SelectedItem != null;
		}
	}
}

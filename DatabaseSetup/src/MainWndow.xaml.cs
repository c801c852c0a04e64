/*
 * Provides a WPF dialog that chooses where the server keeps its data: an automatic LocalDB file or
 * a user-entered SQL Server connection string. The constructor loads the saved settings into the
 * radio buttons and text box, then places the window near the window of the process that launched
 * it. OK either saves directly or first tests the custom connection and checks that its versions
 * table holds exactly one row. Saving goes through UpdateDatabaseVersion, which writes the chosen
 * connection string into ServerSettings.Instance and closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Devart.Common;
using Devart.ReviewAssistant.Server;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Data.SqlClient;
using Devart.ReviewAssistant.Common;
using Microsoft.Win32;
using System.Windows.Navigation;
using Process = System.Diagnostics.Process;

namespace DatabaseSetup
{
	/// <summary>
	/// Interaction logic for MainWndow.xaml
	/// </summary>
	public sealed partial class DatabaseSettingsWindow : Window
	{
		/// <summary>
		/// Window class name searched for among the parent process's windows to find the window
		/// this dialog is placed relative to.
		/// </summary>
		const string parentWindowClassName = "отойди, не мешай работать";

		/// <summary>
		/// Settings object taken from ServerSettings.Instance after loading; it stays null only if
		/// loading threw or returned no instance.
		/// </summary>
		ServerSettings newConfig;

		public DatabaseSettingsWindow()
		{
			InitializeComponent();
			LoadSettings();
			// Runs after LoadSettings and before the window is shown, so the Left/Top or startup
			// location it sets applies at first display.
			SetParentWindow();
		}

		/// <summary>
		/// Shows the wait cursor for a blocking action and restores the earlier override in
		/// finally, even when the action throws.
		/// </summary>
		public static void RunWithWaitCursor(Action action)
		{
			Cursor previousCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				action();
			}
			finally
			{
				Mouse.OverrideCursor = previousCursor;
			}
		}

		void SetParentWindow()
		{
			//Find the parent process window by classname
			Process currentProcess = Process.GetCurrentProcess();
			Process parentProcess = ProcessHelper.GetParentProcess(currentProcess);
			if (parentProcess != null)
			{
				IntPtr parentWindowHandle = IntPtr.Zero;
				// Returning false stops enumerating the current thread's windows once the class
				// name matches; other threads are still enumerated, so a later match would replace
				// the handle.
				UnsafeNativeMethods.EnumThreadWindowsCallback windowHandler = (hWnd, lParam) =>
				{
					StringBuilder className = new StringBuilder(256);
					UnsafeNativeMethods.GetClassName(hWnd, className, className.Capacity);
					if (className.ToString() == parentWindowClassName)
					{
						parentWindowHandle = hWnd;
						return false;
					}
					return true;
				};

				foreach (ProcessThread processThread in parentProcess.Threads)
				{
					UnsafeNativeMethods.EnumThreadWindows(processThread.Id, windowHandler, IntPtr.Zero);
				}

				if (parentWindowHandle != IntPtr.Zero)
				{
					NativeMethods.RECT parentRect = new NativeMethods.RECT();
					if (UnsafeNativeMethods.GetWindowRect(parentWindowHandle, ref parentRect))
					{
						// Offsets the dialog 80 pixels right of and below the parent window's
						// top-left corner, e.g. a parent at (100, 50) puts the dialog at (180,
						// 130).
						this.Left = parentRect.left + 80;
						this.Top = parentRect.top + 80;
					}
					UnsafeNativeMethods.CloseHandle(parentWindowHandle);
					return;
				}
			}

			// Fallback when there is no parent process, no matching window, or the process has no
			// such window class.
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

		private void LoadSettings()
		{
			try
			{
				ServerSettings.Instance.Load();
				this.newConfig = ServerSettings.Instance;
				if (this.newConfig == null)
				{
					MessageBox.Show(ResHelper.GetString("ReadSettingsFailed"), Title, MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}

				bool hasConnectionString = !String.IsNullOrEmpty(newConfig.ConnectionString);

				// With no LocalDB file path the LocalDB option is disabled and marked, which
				// forces the custom-connection radio on below.
				if (ProductPaths.GetServerLocalDbFilePath() == null)
				{
					this.LocalDbRadio.IsEnabled = false;
					this.LocalDbRadio.IsChecked = false;
					this.LocalDbRadio.Content += ConstHelper.AutoLocalDBDisabled;
				}
				else
				{
					// LocalDB is preselected when nothing is saved yet or when the saved string
					// already points at LocalDB.
					this.LocalDbRadio.IsChecked = !hasConnectionString || MsSqlDatabaseHelper.IsLocalDb(newConfig.ConnectionString);
				}

				if (!LocalDbRadio.IsChecked.Value)
				{
					this.CustomConnectionRadio.IsChecked = true;
				}

				// The text box only shows a saved string that is not LocalDB; otherwise it shows
				// the default server hint.
				if (hasConnectionString && !MsSqlDatabaseHelper.IsLocalDb(newConfig.ConnectionString))
				{
					ConnectionStringTextBox.Text = newConfig.ConnectionString;
				}
				else
				{
					ConnectionStringTextBox.Text = ConstHelper.DefaultServerHint;
				}
			}
			catch (Exception loadSettingsException)
			{
				MessageBox.Show(loadSettingsException.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.CustomConnectionRadio.IsChecked == true)
			{
				// A custom string is validated against the server first; LocalDB is saved without
				// a connection test.
				RunWithWaitCursor(CheckConnectionString);
			}
			else
			{
				UpdateDatabaseVersion();
			}
		}

		private void UpdateDatabaseVersion()
		{
			try
			{
				ServerSettings.Instance.Save();
				// Builds a LocalDB string only when LocalDB is chosen but the stored string is not
				// already a LocalDB one, so an existing LocalDB string is kept.
				if (this.LocalDbRadio.IsChecked.Value && !MsSqlDatabaseHelper.IsLocalDb(newConfig.ConnectionString))
				{
					string mdfFileName = ProductPaths.GetServerLocalDbFilePath();
					if (mdfFileName == null)
					{
						MessageBox.Show(ResHelper.GetString("NoSQLDBFound"), Title, MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}

					ServerSettings.Instance.ConnectionString = string.Format(@"data source=(localdb)\v11.0; initial catalog={0}; integrated security=True;", mdfFileName.GetLocalDbAlias(), Path.Combine(ProductPaths.CommonAppDataFolder, @"ServerSettings.cfg"));
				}
				else if (this.CustomConnectionRadio.IsChecked.Value)
				{
					ServerSettings.Instance.ConnectionString = ConnectionStringTextBox.Text;
				}

				// A first migration is expected when the LocalDB database does not exist yet or
				// when the target has no tables.
				bool needCheckFirstMigration = (MsSqlDatabaseHelper.IsLocalDb(newConfig.ConnectionString) && !MsSqlDatabaseHelper.IsDatabaseExist(newConfig.ConnectionString)) || !MsSqlDatabaseHelper.HasTables(newConfig.ConnectionString);

				// Warns when the SQLite file to be migrated is larger than 1 MiB (1048576 bytes),
				// since the migration may be slow.
				if (needCheckFirstMigration && File.Exists(newConfig.SQLiteDatabase) && new FileInfo(newConfig.SQLiteDatabase).Length > 1048576)
				{
					MessageBox.Show(ResHelper.GetString("MigrationFromSQLiteMayTakeALongTime"), Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}

				ServerSettings.Instance.Save();
				this.Close();
			}
			catch (Exception updateDatabaseVersionException)
			{
				MessageBox.Show(updateDatabaseVersionException.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}


		/// <summary>
		/// Throws unless the versions table has exactly one row; a result that cannot be converted
		/// to an int counts as zero and also throws.
		/// </summary>
		void CheckMigrationCommandExecution(SqlConnection conn)
		{
			string sql = String.Format("select count(*) from {0}", ConstHelper.VersionsTableName);
			using (SqlCommand cmd = new SqlCommand(sql, conn))
			{
				int count;
				object res = cmd.ExecuteScalar();
				try
				{
					count = Convert.ToInt32(res);
				}
				catch
				{
					count = 0;
				}
				if (count != 1)
				{
					throw new InvalidOperationException(ResHelper.GetString("VersionNotRecorded"));
				}
			}
		}

		private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.AbsoluteUri);
			e.Handled = true;
		}

		private void CheckConnectionString()
		{
			try
			{
				SqlConnection conn = new SqlConnection(ConnectionStringTextBox.Text);
				try
				{
					conn.Open();
					// A database that has tables but fails the first-migration check is rejected
					// with an error and nothing is saved.
					if (MsSqlDatabaseHelper.HasTables(ConnectionStringTextBox.Text) && !MsSqlDatabaseHelper.CheckFirstMigration(ConnectionStringTextBox.Text))
					{
						string errorMessage = string.Format(TypedHelper.DBContainsDataButNoTableWereFound, conn.Database);
						MessageBox.Show(errorMessage, Title, MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
					CheckMigrationCommandExecution(conn);
					UpdateDatabaseVersion();
				}
				finally
				{
					conn.Dispose();
				}
			}
			catch (Exception connectToDBException)
			{
				string connectionErrorMessage = connectToDBException.Message + ConstHelper.ConnectionShouldBeSqlServer;
				MessageBoxResult saveAnywayResult = MessageBox.Show(connectionErrorMessage, Title, MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.No);
				if (saveAnywayResult == MessageBoxResult.Yes)
				{
					UpdateDatabaseVersion();
				}
			}
		}

		private void createDB_OnClick(object sender, RoutedEventArgs e)
		{
			RunWithWaitCursor(CreateDatabase);
		}

		private void CreateDatabase()
		{

			try
			{
				// The builder parses the text as it stands, so an invalid string throws here and
				// is reported by the catch below.
				SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder(this.ConnectionStringTextBox.Text);
				if (string.IsNullOrEmpty(connectionString.InitialCatalog))
				{
					// Appends a default catalog when none is given, e.g. "Data
					// Source=.\SQLEXPRESS" becomes "Data Source=.\SQLEXPRESS;Initial
					// Catalog=ReviewAssistant", and writes it back to the text box.
					string connectionStringText = this.ConnectionStringTextBox.Text.TrimEnd();
					if (!connectionStringText.EndsWith(";"))
					{
						connectionStringText += ";";
					}
					connectionStringText += "Initial Catalog=ReviewAssistant";
					this.ConnectionStringTextBox.Text = connectionStringText;
				}

				SqlConnection connectionToDB = new SqlConnection(this.ConnectionStringTextBox.Text);
				try
				{
					connectionToDB.Open();
					CheckMigrationCommandExecution(connectionToDB);
					StringBuilder message = new StringBuilder(ResHelper.GetString("DBConnectionHasBeenSuccessfullyCreated"));
					// Integrated security is read from the string as entered, before any catalog
					// was appended; it adds a note that Windows authentication is not applied when
					// the database is accessed from the system account.
					if (connectionString.IntegratedSecurity)
					{
						message.AppendLine();
						message.AppendLine();
						message.AppendLine(ResHelper.GetString("NowsqlserviceName"));
						message.AppendLine();
						message.AppendLine(ResHelper.GetString("IntegratedSecurityMechanismIsNotSupportedWindowsAuthenticationIsNotAppliedForDatabaseAccessFromTheSystemAccountAnAccessPermissionIsNotSetted"));
						message.AppendLine(ResHelper.GetString("ForDatabaseAccessInTheSqlServerAuthenticationModeTheUserMustBeAdded"));
					}
					MessageBox.Show(message.ToString(), Title, MessageBoxButton.OK, MessageBoxImage.Information);
				}
				finally
				{
					connectionToDB.Dispose();
				}
			}
			catch (Exception createDbException)
			{
				MessageBox.Show(createDbException.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
	}
}

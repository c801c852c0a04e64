using System;
using System.Windows;

namespace DatabaseSetup
{
	/// <summary>
	/// The start: a WPF application that shows the database settings window.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			new Application().Run(new DatabaseSettingsWindow());
		}
	}
}

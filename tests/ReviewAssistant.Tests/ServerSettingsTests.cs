/*
 * Checks how ServerSettings handles server.xml in three cases: a missing file gets the defaults
 * and is then written, broken XML raises an exception and leaves the file untouched, and changing
 * a property rewrites the file. xUnit creates a new instance for every test, so the constructor
 * and Dispose wrap each test.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Server;
using Xunit;

namespace ReviewAssistant.Tests
{
	// ServerSettings keeps server.xml in ProductPaths.CommonAppDataFolder, which Mono fixes under
	// /usr/share. Each test starts without that folder (Load checks an existing folder through
	// kernel32, which Mono lacks) and puts back what was there.
	public class ServerSettingsTests : IDisposable
	{
		readonly string folder = ProductPaths.CommonAppDataFolder;
		/// <summary>
		/// This sibling folder holds the real settings while a test runs.
		/// </summary>
		readonly string kept = ProductPaths.CommonAppDataFolder + ".kept";
		readonly string path = Path.Combine(ProductPaths.CommonAppDataFolder, "server.xml");

		public ServerSettingsTests()
		{
			if (Directory.Exists(folder))
				Directory.Move(folder, kept);
		}

		public void Dispose()
		{
			// Deleting what the test created must come before the move back, because
			// Directory.Move fails when the target already exists.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			if (Directory.Exists(kept))
				Directory.Move(kept, folder);
		}

		[Fact]
		public void LoadWithoutFileSetsAndWritesTheDefaults()
		{
			ServerSettings.Instance.Load();

			Assert.Equal("http://localhost:85/review_assistant/", ServerSettings.Instance.Url);
			Assert.Equal(25, ServerSettings.Instance.MailPort);
			Assert.Contains("<MailTimeout>100</MailTimeout>", File.ReadAllText(path));
		}

		[Fact]
		public void UnreadableFileIsReportedAndKept()
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(path, "<ServerSettings><Url>");

			// XmlSerializer reports malformed XML as an InvalidOperationException, and the broken
			// file must not be overwritten afterwards.
			Assert.ThrowsAny<InvalidOperationException>(() => ServerSettings.Instance.Load());
			Assert.Equal("<ServerSettings><Url>", File.ReadAllText(path));
		}

		[Fact]
		public void ChangedSettingIsSavedInTheFile()
		{
			ServerSettings.Instance.Load();

			// No explicit save follows: the setter itself must write server.xml, which is
			// deserialized right after.
			ServerSettings.Instance.ConnectionString = "Data Source=127.0.0.1;Initial Catalog=Review";

			using (var reader = File.OpenRead(path))
			{
				var saved = (ServerSettings)new XmlSerializer(typeof(ServerSettings)).Deserialize(reader);
				Assert.Equal("Data Source=127.0.0.1;Initial Catalog=Review", saved.ConnectionString);
			}
		}
	}
}

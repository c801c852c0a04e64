/*
 * Holds two test classes. RevisionDownloadTests builds a three-commit Git repository in a temp
 * folder and has VCDownloadService write the base and last revision of a file to temp files.
 * CommentPositionTests stores a comment span through PositionResolver and expects it to follow its
 * line after lines are inserted above. The first test needs git on PATH, since the connection's
 * client path points at a bin folder holding a git.exe link to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// The two revisions of a file of a review edition, downloaded the way the compare actions do,
	/// from a Git repository made here (git.exe is linked to the installed git).
	/// </summary>
	public class RevisionDownloadTests : IDisposable
	{
		/// <summary>
		/// Unique for each test instance; Dispose deletes it together with the repository and the
		/// link.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		/// <summary>
		/// The IDE's documents: no file is open.
		/// </summary>
		private sealed class ClosedDocuments : IDocumentObserver
		{
			/// <summary>
			/// The event needs no storage, because nothing here ever raises it.
			/// </summary>
			public event EventHandler OpenDocumentsChanged { add { } remove { } }
			public bool IsFileOpen(string filePath) { return false; }
			public bool ShowFile(string filePath) { return false; }
			public bool IsDocumentAccessible(string filePath) { return true; }
			public bool HasVsEditorForBinaryFile(string filePath) { return false; }
		}

		[Fact]
		public void BaseAndLastRevisionOfAnEditionFileAreDownloadedToTempFiles()
		{
			string work = Path.Combine(root, "work"), bin = Path.Combine(root, "bin");
			Directory.CreateDirectory(bin);
			// Links the first git found on PATH as bin/git.exe, splitting PATH on the Unix
			// separator. First throws if no git is found.
			Run(bin, "ln", "-s " + Environment.GetEnvironmentVariable("PATH").Split(':').Select(dir => Path.Combine(dir, "git")).First(File.Exists) + " git.exe");
			Run(root, "git", "init work");
			// Three commits, each overwriting a.txt with one, two and three in turn.
			foreach (string text in new[] { "one", "two", "three" })
			{
				File.WriteAllText(Path.Combine(work, "a.txt"), text);
				Run(work, "git", "add a.txt");
				Run(work, "git", "-c user.name=Tester -c user.email=tester@example.com commit -m " + text);
			}
			var repository = new Repository { Id = Guid.NewGuid(), WorkingDirectory = work, Info = new RepositoryInfo { Type = RepositoryType.Git } };
			VCConnection connection = VCConnectionFactory.CreateConnection(repository);
			connection.CommandLineClientFullPath = bin;
			// revisions[2] must be the first commit and revisions[1] the second, because the test
			// expects one and two from them. So the list comes newest first.
			VCRevision[] revisions = connection.GetRevisions(new VCRevisionsFilter(string.Empty)).Value;
			var edition = new ReviewEdition { BaseRevision = revisions[2].Id, Revisions = new RevisionSet(new[] { revisions[1].Id }) };
			// Registered before Initialize, with an observer that reports no open files.
			GlobalServiceProvider.AddService<IDocumentObserver>(new ClosedDocuments());
			VCDownloadService.Initialize();

			string basePath, path;
			// Each call returns true and writes the temp file's path to its out parameter.
			Assert.True(VCDownloadService.Instance.GetTempFile(connection, repository, new Review(), new RepositoryFileKey(work, "a.txt", edition.BaseRevision), out basePath));
			Assert.True(VCDownloadService.Instance.GetTempFile(connection, repository, new Review(), new RepositoryFileKey(work, "a.txt", edition.Revisions.LastRevision), out path));

			Assert.Equal("one", File.ReadAllText(basePath).Trim());
			Assert.Equal("two", File.ReadAllText(path).Trim());
			// The temp name is expected to end with an underscore and the file's own name.
			Assert.EndsWith("_a.txt", path);
			// The temp files lie outside root, so they are deleted here rather than by Dispose.
			File.Delete(basePath);
			File.Delete(path);
		}

		private static void Run(string dir, string program, string arguments)
		{
			var start = new ProcessStartInfo(program, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process process = Process.Start(start))
			{
				// stdout is drained asynchronously while stderr is read to the end, so neither
				// pipe can fill up and block the child. Any non-zero exit fails the test and shows
				// stderr in the message.
				process.StandardOutput.ReadToEndAsync();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + error);
			}
		}
	}

	/// <summary>
	/// A comment's position, stored with the comment on the stand-in server, is found again in the
	/// file after lines were added above it.
	/// </summary>
	[Collection("Storage")]
	public class CommentPositionTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly string url;

		public CommentPositionTests(ApiTests.StandInServer standIn)
		{
			url = standIn.Url;
		}

		[Fact]
		public void CommentLineIsFoundAfterLinesAreAddedAbove()
		{
			// Logs in by filling the shared connection options and loading through
			// Storage.Instance; the password is stored in its encoded form.
			ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
			options.ServerUrl = url;
			options.UserName = "bob";
			options.Password = PasswordEncodeHelper.EncodePassword("bob2");
			Storage storage = Storage.Instance;
			storage.GetData(true);
			Review review = storage.Reviews.Items.First(r => r.Title == "Parser fixes");
			Repository repository = review.Repositories.Single().Repository;
			// The comment and the file path use the same repository and revision, which is how the
			// resolver ties the span to this file.
			var comment = new Comment { Id = Guid.NewGuid(), Text = "Check the length.", ReviewId = review.Id, ProjectId = review.ProjectId, AuthorId = storage.CurrentUser.Id, RepositoryId = repository.Id, Revision = "d4e5f6" };
			var file = new FileItemPath(repository, review, "Parser.cs", "d4e5f6", false);
			string[] text = { "class Parser", "{", "    int Parse(string s)", "    {", "        return s.Length;", "    }", "}" };

			ChangeContexts.Comments.AddItem(comment);
			PositionResolver.Instance.SetCommentPositions(file, text, new Dictionary<Guid, TextSpan> { { comment.Id, new TextSpan(new TextPosition(4, 8), new TextPosition(4, 24)) } });
			Assert.True(ChangeContexts.Comments.CommitItem(comment).IsOk);

			// Three lines are inserted above the return (two at the top and one comment line), so
			// it moves from index 4 to 7 with the same columns.
			string[] changed = { "using System;", "", "class Parser", "{", "    // Parses a number.", "    int Parse(string s)", "    {", "        return s.Length;", "    }", "}" };
			TextSpan span = PositionResolver.Instance.GetCommentsWithPositions(file, changed, null, false)[comment.Id];

			Assert.Equal(7, span.StartPosition.LineIndex);
			Assert.Equal(8, span.StartPosition.ColumnIndex);
			Assert.Equal(7, span.EndPosition.LineIndex);
		}
	}
}

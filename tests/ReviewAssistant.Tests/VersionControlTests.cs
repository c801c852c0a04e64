/*
 * Builds small Git, Mercurial and Subversion repositories under a unique temp folder and runs the
 * product's connections against them. The constructor finds each client on PATH and links it as
 * git.exe, hg.exe or svn.exe inside bin. Connect points every connection at bin, and
 * CreateRepository makes the same three commits with each client, so one theory can expect the
 * same history for every type. Every external command goes through Run, which fails the test on a
 * nonzero exit, and Dispose deletes the whole tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// Runs the Git, Mercurial and Subversion connections against repositories made here. The
	/// connections start git.exe, hg.exe and svn.exe (the Windows names), so a temp folder links
	/// these names to the installed clients and becomes the connections' client path.
	/// </summary>
	public class VersionControlTests : IDisposable
	{
		/// <summary>
		/// A GUID in "N" form is 32 hex digits with no dashes, so every test instance gets its own
		/// folder.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "vc-" + Guid.NewGuid().ToString("N"));
		private readonly string bin;

		private string ServerUrl => new Uri(Path.Combine(root, "server")).AbsoluteUri;

		public VersionControlTests()
		{
			bin = Path.Combine(root, "bin");
			Directory.CreateDirectory(bin);
			foreach (string client in new[] { "git", "hg", "svn" })
			{
				// PATH is split on ':' as on Unix, and First throws InvalidOperationException when
				// no folder holds the client, so a missing client fails the constructor.
				string path = Environment.GetEnvironmentVariable("PATH").Split(':').Select(dir => Path.Combine(dir, client)).First(File.Exists);
				// ln runs inside bin, so the link name client.exe lands in bin and points at the
				// absolute client path.
				Run(bin, "ln", "-s " + path + " " + client + ".exe");
			}
		}

		public void Dispose()
		{
			Directory.Delete(root, true);
		}

		[Theory]
		[InlineData(RepositoryType.Git)]
		[InlineData(RepositoryType.Mercurial)]
		[InlineData(RepositoryType.SVN)]
		public void ConnectionReadsRevisionsChangesAndFiles(RepositoryType type)
		{
			VCConnection connection = Connect(type, CreateRepository(type));

			VCOperationResult<VCRevision[]> revisions = connection.GetRevisions(new VCRevisionsFilter(string.Empty));
			Assert.Equal(VCOperationResultType.Success, revisions.ResultType);
			// Revisions come back newest first, so index 1 is "second" and index 2 is "first".
			Assert.Equal(new[] { "third", "second", "first" }, revisions.Value.Select(revision => revision.Description));
			Assert.All(revisions.Value, revision => Assert.StartsWith("Tester", revision.Author));

			string second = revisions.Value[1].Id, first = revisions.Value[2].Id;
			// Sorting by path makes the check independent of the order in which each client lists
			// its changes.
			var changes = connection.GetChanges(second).Value.OrderBy(change => change.RelativeFilePath);
			Assert.Equal(new[] { "a.txt:Modified", "b.txt:Removed", "c.txt:Added" }, changes.Select(change => change.RelativeFilePath + ":" + change.ChangeType));
			Assert.Equal(first, connection.GetParentRevisionId(second).Value);

			string target = Path.Combine(root, "a-first.txt");
			Assert.Equal(VCOperationResultType.Success, connection.DownloadFileTo("a.txt", first, target));
			Assert.Equal("one", File.ReadAllText(target).Trim());

			// b.txt was removed in the second commit, so three files remain, with d.txt reported
			// under its folder.
			Assert.Equal(new[] { "a.txt", "c.txt", "src/d.txt" }, connection.GetAllFiles().OrderBy(file => file));
		}

		[Fact]
		public void GitReadsBranchesShortIdsAndBracedPaths()
		{
			string dir = CreateRepository(RepositoryType.Git);
			// The branch is made at the third commit, before the rename, because it only needs to
			// exist.
			Run(dir, "git", "branch feature");
			Run(dir, "git", "mv a.txt e{1}.txt");
			Run(dir, "git", "-c user.name=Tester -c user.email=tester@example.com commit -m fourth");
			VCConnection connection = Connect(RepositoryType.Git, dir);
			string fourth = connection.GetRevisions(new VCRevisionsFilter(string.Empty)).Value.Single(revision => revision.Description == "fourth").Id;

			Assert.Contains("feature", connection.GetAllBranches().Value);
			// The first seven characters of the full id must resolve back to that same full id.
			Assert.Equal(fourth, connection.GetRevisionId(fourth.Substring(0, 7)).Value);
			string target = Path.Combine(root, "e-fourth.txt");
			Assert.Equal(VCOperationResultType.Success, connection.DownloadFileTo("e{1}.txt", fourth, target));
			// The moved file keeps the content "three" that a.txt had when it was renamed.
			Assert.Equal("three", File.ReadAllText(target).Trim());
		}

		[Fact]
		public void MercurialLimitsARangeFiltersByDateAndReadsChangesOfSeveralRevisions()
		{
			VCConnection connection = Connect(RepositoryType.Mercurial, CreateRepository(RepositoryType.Mercurial));
			VCRevision[] revisions = connection.GetRevisions(new VCRevisionsFilter(string.Empty)).Value;

			// Given the second revision's id and a count of 1, the result must hold exactly one
			// revision.
			VCOperationResult<VCRevision[]> limited = connection.GetRevisions(new VCRevisionsFilter(string.Empty, revisions[1].Id, 1));
			Assert.Equal(VCOperationResultType.Success, limited.ResultType);
			Assert.Single(limited.Value);
			VCOperationResult<VCRevision[]> since = connection.GetRevisions(new VCRevisionsFilter(DateTime.Now.AddDays(-1), null));
			Assert.Equal(VCOperationResultType.Success, since.ResultType);
			// All three commits were made during this test, so a start point one day back includes
			// every one of them.
			Assert.Equal(3, since.Value.Length);

			var changes = connection.GetChanges(revisions[2].Id, revisions[1].Id).Value.OrderBy(change => change.RelativeFilePath);
			// a.txt was touched in both revisions but must be listed only once, alongside b.txt
			// and c.txt.
			Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, changes.Select(change => change.RelativeFilePath));
		}

		[Theory]
		[InlineData(RepositoryType.Git)]
		[InlineData(RepositoryType.Mercurial)]
		[InlineData(RepositoryType.SVN)]
		public void FolderThatIsNoRepositoryEndsInVCException(RepositoryType type)
		{
			string folder = Path.Combine(root, "plain");
			Directory.CreateDirectory(folder);
			VCConnection connection = Connect(type, folder);
			Exception error = null;
			// The handler keeps the exception the connection reports, because the returned result
			// carries only a result type.
			connection.Error += (sender, e) => error = e.Exception;

			VCOperationResult<VCRevision[]> revisions = connection.GetRevisions(new VCRevisionsFilter(string.Empty));

			Assert.Equal(VCOperationResultType.CommonError, revisions.ResultType);
			Assert.IsType<VCException>(error);
		}

		private VCConnection Connect(RepositoryType type, string workingDirectory)
		{
			// Only Subversion gets a host, the file URL of the repository that CreateRepository
			// makes. The other clients work from the folder alone.
			var info = new RepositoryInfo { Type = type, Host = type == RepositoryType.SVN ? ServerUrl : null };
			VCConnection connection = VCConnectionFactory.CreateConnection(info, workingDirectory);
			// Makes the connection start the .exe links in bin.
			connection.CommandLineClientFullPath = bin;
			return connection;
		}

		/// <summary>
		/// Three commits: a.txt and b.txt; a.txt changed, b.txt removed, c.txt added; a.txt changed, src/d.txt
		/// added. A Subversion working copy is not updated after them.
		/// </summary>
		private string CreateRepository(RepositoryType type)
		{
			string dir = Path.Combine(root, "work");
			string client = type == RepositoryType.Git ? "git" : type == RepositoryType.Mercurial ? "hg" : "svn";
			if (type == RepositoryType.SVN)
			{
				// Subversion needs a separate repository, so svnadmin creates one in root/server
				// and the working copy is checked out from it.
				Run(root, "svnadmin", "create server");
				Run(root, "svn", "checkout " + ServerUrl + " work");
			}
			else
			{
				Run(root, client, "init work");
			}
			// Git gets its identity through -c options so that commits succeed without any user
			// configuration, and -a stages the modified a.txt. Mercurial and Subversion take the
			// author as an option.
			string commit = type == RepositoryType.Git ? "-c user.name=Tester -c user.email=tester@example.com commit -a -m "
				: type == RepositoryType.Mercurial ? "commit -u \"Tester <tester@example.com>\" -m " : "commit --username Tester -m ";

			File.WriteAllText(Path.Combine(dir, "a.txt"), "one");
			File.WriteAllText(Path.Combine(dir, "b.txt"), "b");
			Run(dir, client, "add a.txt b.txt");
			Run(dir, client, commit + "first");
			File.WriteAllText(Path.Combine(dir, "a.txt"), "two");
			File.WriteAllText(Path.Combine(dir, "c.txt"), "c");
			Run(dir, client, "add c.txt");
			// rm deletes b.txt and schedules its removal for the next commit.
			Run(dir, client, "rm b.txt");
			Run(dir, client, commit + "second");
			File.WriteAllText(Path.Combine(dir, "a.txt"), "three");
			Directory.CreateDirectory(Path.Combine(dir, "src"));
			File.WriteAllText(Path.Combine(dir, "src", "d.txt"), "d");
			// Adding the folder adds src/d.txt along with it.
			Run(dir, client, "add src");
			Run(dir, client, commit + "third");
			return dir;
		}

		private static void Run(string dir, string program, string arguments)
		{
			var start = new ProcessStartInfo(program, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process process = Process.Start(start))
			{
				// Standard output is drained in the background while standard error is read here,
				// so neither pipe can fill up and stall the child before it exits.
				process.StandardOutput.ReadToEndAsync();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				// The failure message carries the command and its error text, so a failing setup
				// step shows why it failed.
				Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + error);
			}
		}
	}
}

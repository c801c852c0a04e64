/*
 * Answers version-control queries by running git.exe as a child process and parsing its text or
 * raw byte output into revisions, per-revision file changes, file contents, parent and full
 * revision ids, branches and file lists. Each query builds a command string that starts with the
 * "-c color.ui=false" global flags and runs it through an ExecuteStringReader overload or
 * CheckRawExecute. Both run it in WorkingDirectory with gitExecutableFolderPath as the PATH folder
 * and check the process result for errors. Log output is split into records on the "commit "
 * marker, and UnQuote decodes the octal or hex escapes git puts in quoted paths. Caught
 * VCExceptions pass through VCExceptionWithCommandOutput, which may rewrap them as connection
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
	/// <summary>
	/// Represents connection to a version control system.
	/// </summary>
	/// <remarks>
	/// Do not share instances of the <see cref="VCConnection"/> class between several threads.
	/// </remarks>
	public class GitConnection : VCConnection
	{
		#region Fields

		/// <summary>
		/// Folder handed to every git process as its PATH entry. It starts as Program Files\Git\cmd
		/// and is replaced when a full client path is assigned to CommandLineClientFullPath.
		/// </summary>
		private string gitExecutableFolderPath;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GitConnection"/> class.
		/// </summary>
		/// <param name="repositoryInfo">The information describing of the repository and parameters for connecting to it.</param>
		/// <param name="workingDirectory">The working directory (in terms of repositoryInfo).</param>
		public GitConnection(RepositoryInfo repositoryInfo, string workingDirectory) :
			base(repositoryInfo, workingDirectory)
		{
			// On a machine whose Program Files folder is C:\Program Files, this yields C:\Program
			// Files\Git\cmd.
			gitExecutableFolderPath = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
				@"Git\cmd"); // As in TortoiseGit - it adds this path at application launching.
		}

		#endregion

		/// <summary>
		/// Unix epoch in UTC, used to turn git's %at seconds into a DateTime.
		/// </summary>
		private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#region Public overrided properties

		/// <override/>
		/// <exclude/>
		public override string CommandLineClientFullPath
		{
			// The folder is only replaced when the path read back differs from the bare "git.exe"
			// name. For example, "D:\Tools\Git\cmd\git.exe" sets the folder to "D:\Tools\Git\cmd",
			// while plain "git.exe" keeps the previous folder.
			set
			{
				base.CommandLineClientFullPath = value;
				string gitExecutableFullPath = this.CommandLineClientFullPath;

				if (!gitExecutableFullPath.Equals(CommandLineClientExe, StringComparison.Ordinal))
				{
					gitExecutableFolderPath = Path.GetDirectoryName(gitExecutableFullPath);
				}
			}
		}

		#endregion

		#region Protected properties

		///<override/>
		protected override string CommandLineClientExe
		{
			get
			{
				return "git.exe";
			}
		}

		///<override/>
		protected override bool SupportsAuthentication
		{
			get
			{
				return false;
			}
		}

		///<override/>
		protected override bool CheckClientForEachRepository
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Protected methods

		protected override void CheckVersionControlClient()
		{
			// rev-parse --show-toplevel prints the repository root. That line is compared with the
			// working directory below.
			StringReader outputReader = ExecuteStringReader(
				"-c color.ui=false",
				"rev-parse --show-toplevel");

			// Only the first output line is used; a missing or empty line means git printed no
			// repository root.
			string folderUp = outputReader.ReadLine();

			if (string.IsNullOrEmpty(folderUp))
			{
				this.CheckCommandError("-c color.ui=false", "OperationResultTypeCheckClientTitle", ProcessExecutorResult.Error);
			}
			else
			{
				// The root may come back quoted and with forward slashes, so it is decoded to a
				// plain path with system separators before the comparison.
				folderUp = UnQuote(folderUp);

				// The connection requires WorkingDirectory to be the repository root itself. A
				// subfolder of the repository makes git print the parent root, which differs from
				// the working directory and raises the error below.
				if (!PathHelper.PathsAreEqual(this.WorkingDirectory, folderUp))
				{
					throw new VCException(string.Format(
						CultureInfo.CurrentCulture,
						Localization.Strings.GitClientCheckResultErrorMessage,
						folderUp));
				}
			}
		}

		///<override/>
		protected override void DownloadFileToInternal(
			VCLogOnInfo logOnInfo,
			string relativeFilePath,
			string revisionId,
			string targetFilePath)
		{
			if (relativeFilePath == null)
			{
				throw new ArgumentNullException("relativeFilePath");
			}

			try
			{
				// Produces "show <revision>:<path>". Git expects forward slashes in the path part,
				// so "src\a.cs" becomes "src/a.cs".
				string filterParams = string.Format(
					CultureInfo.InvariantCulture,
					"show {0}:{1}",
					CommandLineHelper.GetQuotedParam(revisionId),
					CommandLineHelper.GetQuotedPath(relativeFilePath.Replace('\\', '/')));

				// The blob is read as raw bytes and written unchanged, so the target file keeps
				// the exact content stored in the revision.
				byte[] file = CheckRawExecute("-c color.ui=false", true, "{0}", filterParams);

				File.WriteAllBytes(targetFilePath, file);
			}
			catch (VCException e)
			{
				// Passing the revision lets the wrapper probe it with cat-file to decide whether
				// the failure is a network error.
				throw VCExceptionWithCommandOutput(e, revisionId);
			}
		}

		///<override/>
		protected override VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
		{
			if (revisionIds == null || revisionIds.Length == 0)
			{
				throw new ArgumentException(Localization.Strings.CommonInvalidArgument_FileArray, "revisionIds");
			}

			try
			{
				// Index into actualRevisionIds. It advances across all batches so each id is
				// queried exactly once.
				int revisionsPosition = 0;
				var totalRevisionsToQuery = new StringBuilder();
				RevisionToChangesDictionary changesPerRevision;
				string[] actualRevisionIds;
				// Fills changesPerRevision and returns actualRevisionIds; only ids in
				// actualRevisionIds are queried from git below, and the parser adds their entries
				// to the same dictionary.
				this.GetCachedChanges(revisionIds, out changesPerRevision, out actualRevisionIds);

				while (revisionsPosition < actualRevisionIds.Length)
				{
					totalRevisionsToQuery.Clear();

					// Revisions are queried in groups of at most five per git call; 12 ids give
					// three calls with 5, 5 and 2 ids. Each id is followed by a space, so the
					// command line grows by batch rather than by the whole list.
					const int QueryRevisionsCount = 5;
					for (int revisionQueriesCount = 0;
						revisionsPosition < actualRevisionIds.Length && revisionQueriesCount < QueryRevisionsCount;
						revisionsPosition++, revisionQueriesCount++)
					{
						totalRevisionsToQuery.Append(actualRevisionIds[revisionsPosition]);
						totalRevisionsToQuery.Append(' ');
					}

					// The pretty format prints a "commit <hash>" line before each commit's
					// --name-status lines, which the parser relies on to split the output.
					// --diff-merges=1 lists a merge's changes against its first parent.
					StringReader outputReader = ExecuteStringReader(
						"-c color.ui=false",
						true,
						true,
						out bool executionCanceled,
						"show --pretty=\"commit %H\" --name-status --diff-merges=1 {0} -1000",
						totalRevisionsToQuery,
						Environment.NewLine);

					// A cancelled batch aborts the whole call, so no partial result is merged.
					if (executionCanceled)
					{
						throw VCException.CreateOperationCanceledException();
					}

					ParseGetChangesInternalOutputToDictionary(outputReader, changesPerRevision);
				}

				// Built from the filled dictionary together with the ids as originally requested.
				return this.MergeRevisionChanges(changesPerRevision, revisionIds);
			}
			catch (VCException e)
			{
				throw VCExceptionWithCommandOutput(e, revisionIds);
			}
		}

		///<override/>
		protected override string GetDisplayRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
		{
			if (string.IsNullOrEmpty(revisionId))
			{
				return string.Empty;
			}

			// Abbreviates a full hash to its first seven characters, the short form git commonly
			// prints. A 40-character id becomes its 7-character prefix; ids of seven characters or
			// fewer are returned unchanged.
			if (revisionId.Length > 7)
			{
				revisionId = revisionId.Substring(0, 7);
			}

			return revisionId;
		}

		///<override/>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
		protected override string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
		{
			string strOutput;

			try
			{
				// %P prints the parent hashes on one line, separated by spaces.
				StringReader outputReader = ExecuteStringReader(
					"-c color.ui=false",
					"log --pretty=format:%P -1 {0}",
					CommandLineHelper.GetQuotedParam(revisionId));
				string line = outputReader.ReadLine();
				// One 40-character SHA-1 hash means exactly one parent. A root commit gives an
				// empty line and a merge gives two hashes plus a space (81 characters), so both
				// yield null.
				if (line != null && line.Length == 40)
				{
					// This is normal revision, not the first one and not a merge revision.
					strOutput = line;
				}
				else
				{
					strOutput = null;
				}
			}
			catch (VCException e)
			{
				// This is either the first revision or a merge revision that we join together with another branch.

				try
				{
					// cat-file -e fails when the object does not exist. Reaching the next
					// statement therefore proves the revision exists even though the log call
					// failed.
					ExecuteStringReader(
						"-c color.ui=false",
						"cat-file -e {0}",
						CommandLineHelper.GetQuotedParam(revisionId));

					// One branch might be merged to another, and then merged back to the first one.
					// Such merges are actually stored in the repository and are shown in the log.
					// In order to display them we need something as "parent" revision,
					// which will be compared to this "merged back" revision.
					// Empty string is used to signal that such revision has no parent.
					strOutput = string.Empty;
					return strOutput;
				}
				catch
				{
					// We silently eat this exception and rethrow the original one.
				}

				// Reached only when the object check also failed; the first exception is the one
				// reported.
				throw VCExceptionWithCommandOutput(e);
			}

			return strOutput;
		}

		///<override/>
		protected override string GetRevisionIdInternal(VCLogOnInfo logOnInfo, string displayRevisionId)
		{
			string strOutput;

			try
			{
				// rev-parse --verify resolves a short id, branch or other name to the full hash of
				// exactly one object.
				var outputReader = ExecuteStringReader(
					"-c color.ui=false",
					"rev-parse --verify {0}",
					CommandLineHelper.GetQuotedParam(displayRevisionId));
				string result = outputReader.ReadToEnd();
				string[] revisionSplit = result.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
				// Three outcomes: a 40-character first line returns the full hash, any other
				// output returns null, and a failed command returns an empty string.
				if (revisionSplit.Length > 0 && revisionSplit[0].Length == 40)
				{
					strOutput = revisionSplit[0];
				}
				else
				{
					strOutput = null;
				}
			}
			catch (VCException)
			{
				strOutput = string.Empty;
			}

			return strOutput;
		}

		///<override/>
		protected override string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath)
		{
			// Runs diff --shortstat for the one file and returns its summary line, such as " 1
			// file changed, 3 insertions(+)". The "+" characters are stripped, and an empty string
			// is returned when the file has no differences.
			StringReader outputReader = ExecuteStringReader(
				"-c color.ui=false",
				true,
				out _,
				"diff --shortstat {0}",
				CommandLineHelper.GetQuotedPath(filePath));
			string line = outputReader.ReadLine();
			if (string.IsNullOrEmpty(line))
			{
				return string.Empty;
			}

			return line.Replace("+", string.Empty);
		}

		///<override/>
		protected override VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
		{
			try
			{
				var filterParams = new StringBuilder("log ");

				// Range selection: parent and descendant give "parent..descendant", parent alone
				// gives "parent..HEAD", and descendant alone gives "descendant --boundary"; with
				// neither, no range is added.
				if (!string.IsNullOrEmpty(filter.ParentRevisionId))
				{
					if (!string.IsNullOrEmpty(filter.DescendantRevisionId))
					{
						filterParams.Append(
							string.Format(
								CultureInfo.InvariantCulture,
								@"{0}..{1}",
								CommandLineHelper.GetQuotedParam(filter.ParentRevisionId),
								CommandLineHelper.GetQuotedParam(filter.DescendantRevisionId)));
					}
					else
					{
						filterParams.Append(CommandLineHelper.GetQuotedParam(filter.ParentRevisionId) + "..HEAD");
					}
				}
				else if (!string.IsNullOrEmpty(filter.DescendantRevisionId))
				{
					filterParams.Append(CommandLineHelper.GetQuotedParam(filter.DescendantRevisionId) + " --boundary");
				}

				if (!string.IsNullOrEmpty(filter.Author))
				{
					filterParams.Append(string.Format(
						CultureInfo.InvariantCulture,
						@" --author={0}",
						CommandLineHelper.GetQuotedParam(filter.Author)));
				}

				// --remotes=* adds remote-tracking refs to whatever refs the filter selected.
				filterParams.Append(" --remotes=*");

				// A descendant already names the starting point, so --all or the branch name is
				// only added when no descendant is given.
				if (string.IsNullOrEmpty(filter.DescendantRevisionId))
				{
					if (string.IsNullOrEmpty(filter.Branch))
					{
						filterParams.Append(" --all");
					}
					else
					{
						filterParams.Append(string.Format(
							CultureInfo.InvariantCulture,
							@" {0}",
							CommandLineHelper.GetQuotedParam(filter.Branch, true)));
					}
				}

				// Each commit is written as "commit <full hash>", then lines with the abbreviated
				// hash, "author <email>", the Unix author time and the parent hashes, then the
				// subject, an empty line and the body. ParseOutputToRevisions reads these lines in
				// exactly this order.
				filterParams.Append(string.Format(
						CultureInfo.InvariantCulture,
						@" --diff-merges=1 --pretty=format:""commit %H{0}%h{0}%an <%ae>{0}%at{0}%P%n%s{0}%n%b"" -1000",
						Environment.NewLine));

				// A relative path is placed after "--" so git reads it as a path, not as a
				// revision. MaxCount is only added when no path is given, and int.MaxValue is
				// treated as no limit.
				if (!string.IsNullOrEmpty(filter.RelativePath))
				{
					filterParams.Append(string.Format(
						CultureInfo.InvariantCulture,
						@" -- {0}",
						CommandLineHelper.GetQuotedPath(filter.RelativePath)));
				}
				else if (filter.MaxCount > 0 && filter.MaxCount != int.MaxValue)
				{
					filterParams.Append(string.Format(CultureInfo.InvariantCulture, " -{0}", filter.MaxCount));
				}

				// Dates are formatted with the K specifier, so the offset or Z is included when
				// the DateTime kind carries one, e.g. "2020-01-02 03:04:05 Z" for a UTC value.
				if (filter.StartDate != null)
				{
					filterParams.Append(string.Format(
						CultureInfo.InvariantCulture,
						@" --after={0}",
						CommandLineHelper.GetQuotedParam(filter.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss K", CultureInfo.InvariantCulture))));
				}

				if (filter.EndDate != null)
				{
					filterParams.Append(string.Format(
						CultureInfo.InvariantCulture,
						@" --before={0}",
						CommandLineHelper.GetQuotedParam(filter.EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss K", CultureInfo.InvariantCulture))));
				}

				StringReader outputReader = ExecuteStringReader(
					"-c color.ui=false",
					true,
					out bool executionCanceled,
					filterParams.ToString());

				if (executionCanceled)
				{
					throw VCException.CreateOperationCanceledException();
				}

				return ParseOutputToRevisions(outputReader);
			}
			catch (VCException e)
			{
				// Both range ends are passed so each can be probed when the failure is analysed.
				throw VCExceptionWithCommandOutput(e, filter.DescendantRevisionId, filter.ParentRevisionId);
			}
		}

		///<override/>
		protected override string[] GetAllFilesInternal(VCLogOnInfo logOnInfo)
		{
			// -c lists tracked files and -o untracked ones, while --exclude-standard drops files
			// matched by the usual ignore rules.
			StringReader outputReader = ExecuteStringReader(
				"-c color.ui=false",
				@"ls-files -c -o --exclude-standard");

			string[] rawFilePaths = VCConnectionHelper.GetFilePaths(outputReader);
			if (rawFilePaths == null)
			{
				return null;
			}

			// git quotes paths with special characters, so each path is decoded and converted to
			// system separators.
			return Array.ConvertAll(rawFilePaths, UnQuote);
		}

		///<override/>
		protected override string[] GetAllBranchesInternal(VCLogOnInfo logOnInfo)
		{
			StringReader outputReader = ExecuteStringReader(
				"-c color.ui=false",
				"branch");

			var result = new List<string>();

			while (true)
			{
				string line = outputReader.ReadLine();

				if (line == null)
				{
					break;
				}

				// git branch marks the current branch with "* " and indents the rest, so "*
				// master" and "  feature" become "master" and "feature".
				line = line.TrimStart('*', ' ');

				if (line.Length != 0 && !line.StartsWith("refs/remotes/"))
				{
					result.Add(line);
				}
			}

			return result.ToArray();
		}

		#endregion

		/// <summary>
		/// Decodes the escape bytes collected so far as one UTF-8 string and empties the list. This
		/// lets a character encoded by several consecutive escapes, such as two bytes for one
		/// letter, decode as a single character.
		/// </summary>
		private static void AddUTF8SymbolsToResult(StringBuilder result, List<byte> symbols)
		{
			if (symbols.Count > 0)
			{
				result.Append(Encoding.UTF8.GetString(symbols.ToArray()));
				symbols.Clear();
			}
		}

		/// <summary>Replaces escaped sequences in file path.</summary>
		/// <param name="path">File path which escaped sequences to replace.</param>
		/// <returns>File path.</returns>
		private static string UnQuote(string path)
		{
			// Now Git is almost always quoting non-ASCII and other special characters in file names.
			// Actually this is a standard convention and some of other VC's use this,
			// but in Git quotes are presented always.
			// We assume that propper encoding is enabled in console, so we should find quotes only
			// if such symbols exist in path.
			// Minimal escaped sequence length is \000.
			if (path != null && path.Length > 2 && path[0] == '"' && path[path.Length - 1] == '"')
			{
				// For example, the quoted path "\303\251.txt" yields bytes 0xC3 and 0xA9 from the
				// octal escapes. They decode together as the UTF-8 letter é, giving é.txt.
				var result = new StringBuilder();
				var utf8ByteSymbols = new List<byte>();

				// We start from 1 and do not check end of the searching range because escaped
				// sequence should start with \ and be at least 4 symbols long.
				for (int i = 1; i < path.Length - 1;)
				{
					// The bound keeps the four characters of an escape before the closing quote.
					// Shorter trailing backslash text is copied as ordinary characters.
					if (path[i] == '\\' && i < path.Length - 4)
					{
						// Falls back to '?' when the digits do not parse. This covers an octal
						// value above 377, like \777, which overflows a byte, and letters where
						// digits are expected.
						byte byteValue = (byte)'?';
						try
						{
							if (Char.ToLowerInvariant(path[i + 1]) == 'x')
							{
								byteValue = Convert.ToByte(path.Substring(i + 2, 2), 16);
							}
							else
							{
								byteValue = Convert.ToByte(path.Substring(i + 1, 3), 8);
							}
						}
						catch (OverflowException)
						{
							// This means that escape sequence denotes character out of the bounds of one byte.
						}
						catch (FormatException)
						{
						}

						// Bytes are gathered rather than appended at once, because one character
						// may span several escapes.
						utf8ByteSymbols.Add(byteValue);

						// This is the minimal length of escaped sequence. However it can be arbitrary long if big numerical values are encoded.
						i += 4;

						continue;
					}
					else
					{
						// An ordinary character ends any pending escape run, so the collected
						// bytes are decoded before it is appended.
						AddUTF8SymbolsToResult(result, utf8ByteSymbols);
						result.Append(path[i]);

						i++;
					}
				}

				// Flushes bytes from escapes that run up to the closing quote.
				AddUTF8SymbolsToResult(result, utf8ByteSymbols);

				path = result.ToString();
			}

			// The result always uses the system's separators, whether or not the path was quoted.
			return path.Replace('/', Path.DirectorySeparatorChar);
		}

		private static void ParseGetChangesInternalOutputToDictionary(StringReader outputReader, RevisionToChangesDictionary revisionsToChanges)
		{
			// Each record starts with "commit " from the pretty format, so splitting on that
			// marker leaves the hash on the first non-empty line, followed by name-status lines.
			string outputStr = outputReader.ReadToEnd();
			const string ChangeRevisionSeparator = "commit ";
			string[] outputSplit = outputStr.Split(new[] { ChangeRevisionSeparator }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string split in outputSplit)
			{
				var outputSplitReader = new StringReader(split);
				try
				{
					string line;
					do
					{
						line = outputSplitReader.ReadLine();
					}
					while (line != null && line.Length == 0);

					string revisionId;
					if (line == null)
					{
						continue;
					}
					else
					{
						revisionId = line;
					}

					var currentRevisionChanges = new List<VCRevisionChange>();
					// The entry is added before its changes are parsed, so a commit with no file
					// changes still gets an empty list.
					revisionsToChanges.Add(revisionId, currentRevisionChanges);

					while (true)
					{
						string changeItem = outputSplitReader.ReadLine();

						if (changeItem == null)
						{
							break;
						}
						else if (changeItem.Length == 0)
						{
							continue;
						}

						// Name-status lines look like "M\tsrc/a.cs". The split yields the status
						// and the rest of the line, and lines without a path part are skipped.
						string[] changeItemParts = changeItem.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
						if (changeItemParts.Length <= 1)
						{
							continue;
						}

						string firstFileName = changeItemParts[1];

						// Every accepted status other than D, A and R, such as M or T, is recorded
						// as a modification.
						FileItemOperation fileItemOperation = FileItemOperation.Modified;

						string operationHeadLetter = changeItemParts[0].Trim();
						if (!string.IsNullOrEmpty(operationHeadLetter))
						{
							// Lines that do not start with a status letter of this set produce no change entry.
							if ("MCTUAXBDR".Contains(operationHeadLetter.Substring(0, 1)))
							{
								if (operationHeadLetter == "D")
								{
									fileItemOperation = FileItemOperation.Removed;
								}
								else if (operationHeadLetter == "A")
								{
									fileItemOperation = FileItemOperation.Added;
								}
								else if (operationHeadLetter.StartsWith("R", StringComparison.Ordinal))
								{
									// It's a rename operation, we need to add two items to the list of changes.
									var fileNames = changeItem.Split(new[] { '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
									// A rename line "R095\told.cs\tnew.cs" splits on tabs into
									// status, old path and new path.
									if (fileNames.Length != 3)
									{
										// NOTE: For some change types the path of both parts of the list might not be there.
										continue;
									}

									// The old path is recorded as removed and the new path as added,
									// in this order.
									var revisionChangeOldItem = new VCRevisionChange(
										UnQuote(fileNames[1]),
										FileItemOperation.Removed);
									var revisionChangeNewItem =
										new VCRevisionChange(UnQuote(fileNames[2]), FileItemOperation.Added);
									currentRevisionChanges.Add(revisionChangeOldItem);
									currentRevisionChanges.Add(revisionChangeNewItem);

									continue;
								}

								var revisionChangeItem = new VCRevisionChange(
									UnQuote(firstFileName),
									fileItemOperation);

								currentRevisionChanges.Add(revisionChangeItem);
							}
						}
					}
				}
				finally
				{
					if (outputSplitReader != null)
					{
						outputSplitReader.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Turns the output of the log format built in GetRevisionsInternal into revision objects.
		/// Parent and child links are made in a second pass, once every revision in the output is
		/// known.
		/// </summary>
		private static VCRevision[] ParseOutputToRevisions(StringReader outputReader)
		{
			var revisions = new List<VCRevision>();
			// Parent ids are kept per revision until all records are read, because a parent
			// usually appears later in the log than its child.
			var revisionsParentsIds = new Dictionary<string, List<string>>();
			var allRevisionsDict = new Dictionary<string, VCRevision>();

			try
			{
				string allOutput = outputReader.ReadToEnd();
				const string ChangeRevisionSeparator = "commit ";
				string[] allOutputSplit = allOutput.Split(new[] { ChangeRevisionSeparator }, StringSplitOptions.RemoveEmptyEntries);

				var messageLines = new List<string>();
				var messageBuilder = new StringBuilder();

				foreach (string split in allOutputSplit)
				{
					using (var outputSplitReader = new StringReader(split))
					{
						string id;
						do
						{
							id = outputSplitReader.ReadLine();
						}
						while (id != null && id.Length == 0);

						if (id == null)
						{
							continue;
						}

						string author = outputSplitReader.ReadLine();
						if (author == null)
						{
							continue;
						}

						string committer = outputSplitReader.ReadLine();
						if (committer == null)
						{
							continue;
						}

						string strDate = outputSplitReader.ReadLine();
						if (strDate == null)
						{
							continue;
						}

						// %at is seconds since the epoch; text that is not a number throws
						// FormatException, which is reported below together with the git output.
						DateTime date = UnixTimestampToDateTime(long.Parse(strDate, CultureInfo.InvariantCulture));

						string parentIds = outputSplitReader.ReadLine();
						if (parentIds == null)
						{
							continue;
						}

						// A root commit has an empty parent line, which yields one empty id; it
						// never matches a revision, so no link is made.
						foreach (string parentId in parentIds.Split(new[] { ' ', '\t' }))
						{
							AddParentToRevisionInDict(revisionsParentsIds, id, parentId);
						}

						messageLines.Clear();
						messageBuilder.Clear();
						while (true)
						{
							string messageLine;
							messageLine = outputSplitReader.ReadLine();

							if (messageLine == null)
							{
								break;
							}

							messageLines.Add(messageLine);
						}

						// Empty lines before and after the message are dropped. The empty line
						// between subject and body stays when the body has text.
						int beginNonEmptyLine = 0;
						int endNonEmptyLine = messageLines.Count - 1;
						while (beginNonEmptyLine <= endNonEmptyLine && string.IsNullOrEmpty(messageLines[beginNonEmptyLine]))
						{
							beginNonEmptyLine++;
						}

						while (endNonEmptyLine >= beginNonEmptyLine && string.IsNullOrEmpty(messageLines[endNonEmptyLine]))
						{
							endNonEmptyLine--;
						}

						for (int i = beginNonEmptyLine; i <= endNonEmptyLine; i++)
						{
							messageBuilder.AppendLine(messageLines[i]);
						}

						var revision = new VCRevision(id, author, committer, date, messageBuilder.ToString().Trim());
						revisions.Add(revision);
						// A hash appearing twice in the output makes this Add throw, since the
						// dictionary keys must be unique.
						allRevisionsDict.Add(id, revision);
					}
				}

				// Now assign actual parents using the previously collected data.
				foreach (var parentsPair in revisionsParentsIds)
				{
					string currentId = parentsPair.Key;
					foreach (string currentParentId in parentsPair.Value)
					{
						VCRevision currentRevision;
						VCRevision currentParentRevision;
						// Links are only made when both revisions are in this output, so parents
						// outside the queried range or filter are left out.
						if (allRevisionsDict.TryGetValue(currentId, out currentRevision) && allRevisionsDict.TryGetValue(currentParentId, out currentParentRevision))
						{
							currentRevision.Parents.Add(currentParentRevision);
							currentParentRevision.Children.Add(currentRevision);
						}
					}
				}

				return revisions.ToArray();
			}
			catch (FormatException e)
			{
				// The exception carries the git output that failed to parse.
				throw CreateExceptionWithOutput(
					Localization.Strings.VCOperationErrorCouldNotCreateVCOperation,
					outputReader,
					e);
			}
		}

		/// <summary>
		/// Helper - adds the provided value to the (lazily instantized) list stored at the key of the dictionary.
		/// </summary>
		/// <param name="revisionsParentsIds">Dictionary to use.</param>
		/// <param name="currentId">The id of the revision. Will be used as a key in the dictionary.</param>
		/// <param name="parentId">The id of the parent revision. Will be stored in the list for the revision id.</param>
		private static void AddParentToRevisionInDict(
			Dictionary<string, List<string>> revisionsParentsIds,
			string currentId,
			string parentId)
		{
			List<string> currentParentsIds;
			if (!revisionsParentsIds.TryGetValue(currentId, out currentParentsIds))
			{
				// The list is created the first time a revision id is seen.
				currentParentsIds = new List<string>(1);
				revisionsParentsIds.Add(currentId, currentParentsIds);
			}

			currentParentsIds.Add(parentId);
		}

		/// <summary>
		/// Reports malformed XML as "not found" by returning false instead of throwing
		/// XmlException.
		/// </summary>
		private static bool SafeReadToFollowing(XmlReader reader, string localName)
		{
			try
			{
				return reader.ReadToFollowing(localName);
			}
			catch (XmlException)
			{
				return false;
			}
		}

		private static DateTime UnixTimestampToDateTime(long unixTimestamp)
		{
			DateTime startDate = _epoch;
			// For example, 86400 seconds gives 1970-01-02 00:00 UTC, then converted to local time.
			return startDate.AddSeconds(unixTimestamp).ToLocalTime();
		}

		private VCException VCExceptionWithCommandOutput(VCException e, params string[] sourceRevisions)
		{
			// A failure counts as a network error when its message contains "network" in any
			// letter case.
			bool exceptionIsNetworkError = e.Message.IndexOf("network", StringComparison.OrdinalIgnoreCase) >= 0;

			// Otherwise each non-empty revision is probed with cat-file -t. The first probe that
			// fails decides the result from its own message and ends the loop. If every probe
			// succeeds, the original exception is returned unchanged.
			if (!exceptionIsNetworkError && sourceRevisions != null)
			{
				foreach (string revision in sourceRevisions)
				{
					if (!string.IsNullOrEmpty(revision))
					{
						try
						{
							string filterParams = string.Format(
								CultureInfo.InvariantCulture,
								@"cat-file -t {0}",
								CommandLineHelper.GetQuotedParam(revision));
							CheckRawExecute("-c color.ui=false", true, filterParams);
						}
						catch (VCException extendedInfoException)
						{
							exceptionIsNetworkError =
								extendedInfoException.Message.IndexOf("network", StringComparison.OrdinalIgnoreCase) >= 0;
							break;
						}
					}
				}
			}

			if (exceptionIsNetworkError)
			{
				// The rewrapped exception keeps the original as its inner exception and adds the
				// connection note to its message.
				return new VCException(
					e.Message + Localization.Strings.ConnectionErrorFoundInMessage,
					e,
					VCOperationResultType.CommonError,
					true);
			}

			return e;
		}

		private byte[] CheckRawExecute(string command, bool outputBinary, string filterParams, params object[] args)
		{
			// Flags and command are joined with a line break, the same layout that
			// ExecuteStringReader builds. Unlike ExecuteStringReader, no working-directory check
			// is made first.
			string execParams = command + Environment.NewLine + string.Format(CultureInfo.InvariantCulture, filterParams, args);

			var processor = new ProcessExecutorParameters
			{
				Path = CommandLineClientExe,
				CommandStr = execParams,
				WorkingDirectory = WorkingDirectory,
				PathVariable = gitExecutableFolderPath,
				FileNotFoundErrorMessage = this.ClientNotFoundErrorMessage,
			};

			if (outputBinary)
			{
				processor.OutputEncoding = Encoding.UTF8;
			}

			// The output is returned as bytes, so file contents are not decoded as text.
			var output = ProcessExecutor.BinaryExecute(processor);

			CheckCommandError(execParams, processor);

			return output;
		}

		private StringReader ExecuteStringReader(string globalFlags, out bool executionCanceled, string filterParams, params object[] args)
		{
			return this.ExecuteStringReader(globalFlags, true, true, out executionCanceled, filterParams, args);
		}

		/// <summary>
		/// All overloads forward to the last one with output decoding as UTF-8. This one lets the
		/// caller choose Escape cancellation and discards the cancelled flag.
		/// </summary>
		private StringReader ExecuteStringReader(string globalFlags, bool exitByEscape, string filterParams, params object[] args)
		{
			bool ignoredResult;
			return this.ExecuteStringReader(globalFlags, true, exitByEscape, out ignoredResult, filterParams, args);
		}

		/// <summary>
		/// Simplest form: Escape cancellation is turned off and the cancelled flag is discarded.
		/// </summary>
		private StringReader ExecuteStringReader(string globalFlags, string filterParams, params object[] args)
		{
			bool ignoredResult;
			return this.ExecuteStringReader(globalFlags, true, false, out ignoredResult, filterParams, args);
		}

		private StringReader ExecuteStringReader(string globalFlags, bool exitByEscape, out bool executionCanceled, string filterParams, params object[] args)
		{
			return this.ExecuteStringReader(globalFlags, true, exitByEscape, out executionCanceled, filterParams, args);
		}

		private StringReader ExecuteStringReader(string globalFlags, bool allowOutputBinary, bool exitByEscape, out bool executionCanceled, string filterParams, params object[] args)
		{
			// The format arguments are applied here with the invariant culture, so callers pass
			// the command with {0}-style placeholders.
			string executionParams = globalFlags + Environment.NewLine + string.Format(CultureInfo.InvariantCulture, filterParams, args);
			this.CheckWorkingDirectory(executionParams);

			var processor = new ProcessExecutorParameters
			{
				Path = CommandLineClientExe,
				CommandStr = executionParams,
				WorkingDirectory = WorkingDirectory,
				ExitByEscape = exitByEscape,
				PathVariable = gitExecutableFolderPath,
				FileNotFoundErrorMessage = this.ClientNotFoundErrorMessage,
			};

			if (allowOutputBinary)
			{
				processor.OutputEncoding = Encoding.UTF8;
			}

			var outputReader = ProcessExecutor.Execute(processor);

			// The cancelled flag is set from the process result before any error check runs.
			executionCanceled = processor.Result == ProcessExecutorResult.Cancelled;

			this.CheckCommandError(executionParams, processor);

			return outputReader;
		}

		private void CheckCommandError(string executionParams, ProcessExecutorParameters processor)
		{
			// Line breaks are removed from the command text before it is reported, and a null
			// command becomes an empty string.
			this.CheckCommandError((executionParams ?? string.Empty).Replace(Environment.NewLine, string.Empty), processor.ErrorData, processor.Result);
		}
	}
}

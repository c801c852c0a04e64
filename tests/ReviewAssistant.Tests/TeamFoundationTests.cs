/*
 * Covers three TFS behaviours. The connection factory returns a TfsConnection whose failed sign-in
 * reaches the CredentialsRequired prompt. The Visual Studio integration cannot be built in this
 * environment. The review cache used by the check-in policy hashes a review's files only for
 * repositories marked as resolved. Only the last test uses the server: it takes the fixture's Url
 * and signs in through the global ConnectionOptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.TeamFoundation;
using Devart.ReviewAssistant.VersionControl;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// The TFS side: the connection (Devart.ReviewAssistant.VisualStudio.StandardVcs) on the TFS stand-in and the review cache (Devart.ReviewAssistant.Store) of the
	/// check-in policy over the data of the stand-in server.
	/// </summary>
	[Collection("Storage")]
	public class TeamFoundationTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly string url;

		public TeamFoundationTests(ApiTests.StandInServer standIn)
		{
			url = standIn.Url;
		}

		[Fact]
		public void FactoryGivesATfsConnectionWhoseFailedSignInReachesTheLoginPrompt()
		{
			var info = new RepositoryInfo { Type = RepositoryType.TFS, Host = "http://127.0.0.1:8080/tfs/DefaultCollection", RemoteDirectory = "$/Compiler" };
			// Going by the expected message, no TFS answers at this host, so each sign-in attempt
			// fails.
			using (VCConnection connection = VCConnectionFactory.CreateConnection(info, null))
			{
				Assert.IsType<TfsConnection>(connection);
				var errors = new List<string>();
				connection.CredentialsRequired += (sender, e) =>
				{
					// The first failure is retried without a prompt; the user cancels the next one.
					if (!string.IsNullOrEmpty(e.PreviousLogOnError))
					{
						errors.Add(e.PreviousLogOnError);
						e.Cancel = true;
					}
				};

				// Cancelling the second prompt makes GetRevisions stop with Canceled rather than
				// an error, and leaves exactly one recorded failure.
				VCOperationResult<VCRevision[]> result = connection.GetRevisions(new VCRevisionsFilter(string.Empty));

				Assert.Equal(VCOperationResultType.Canceled, result.ResultType);
				Assert.Equal("Failed to authenticate with the server http://127.0.0.1:8080/tfs/DefaultCollection: TFS is not available here", errors.Single());
			}
		}

		[Fact]
		public void VisualStudioIntegrationIsTheTfsOneWhosePickerCannotOpenHere()
		{
			// The integration is created by reflection, so the TfsIntegration constructor's
			// NotSupportedException arrives wrapped in a TargetInvocationException.
			var error = Assert.Throws<TargetInvocationException>(() => IntegrationFactory.CreateIntegration(IntegrationSystem.VisualStudio));

			Assert.IsType<NotSupportedException>(error.InnerException);
			Assert.Contains("TfsIntegration..ctor", error.InnerException.StackTrace);
		}

		[Fact]
		public void ReviewSavedForAResolvedRepositoryMatchesTheChangesUntilAFileChanges()
		{
			ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
			options.ServerUrl = url;
			options.UserName = "alice";
			options.Password = PasswordEncodeHelper.EncodePassword("alice1");
			// GetData loads the global Storage with the server address and sign-in set just above.
			Storage.Instance.GetData(true);
			Review review = Storage.Instance.Reviews.Items.First(r => r.Title == "Parser tests");
			ReviewRepository reviewRepository = review.Repositories.Single();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "Parser.cs");
			File.WriteAllText(file, "class Parser {}");
			reviewRepository.Repository.WorkingDirectory = dir;
			ReviewEdition edition = reviewRepository.Editions.First();
			// The file item gives the review a file under the temporary working folder for the
			// cache to hash.
			edition.FileItems.Add(new FileItem { Id = Guid.NewGuid(), RelativePath = "Parser.cs", ReviewEdition = edition });
			Predicate<ReviewCacheItem> ofReview = item => item.ProjectId == review.ProjectId && item.ReviewNumericId == review.NumericId;
			Func<bool> changesMatch = () =>
			{
				var changes = new Dictionary<string, byte[]>();
				ReviewCache.FillFileHashes(changes, new[] { file });
				ReviewCacheItem item = ReviewCache.Find(ofReview);
				// True only if this review's cache entry holds the same hash, under the same path,
				// for each file that FillFileHashes hashes now; rewriting the file changes its
				// hash and makes this false.
				return changes.All(c => item.FilesHash.TryGetValue(c.Key, out byte[] hash) && hash.SequenceEqual(c.Value));
			};

			ReviewCache.Update(review);
			// Before its repository is marked resolved, Update keeps no hash under the file's
			// canonical path for this review.
			Assert.Null(ReviewCache.Find(item => ofReview(item) && item.FilesHash.ContainsKey(PathHelper.GetCanonicalFilePath(file, true))));

			ReviewCache.AddResolvedInPolicyRepositories(new List<Guid> { reviewRepository.RepositoryId });
			ReviewCache.Update(review);
			Assert.True(changesMatch());
			File.WriteAllText(file, "class Parser { int position; }");
			Assert.False(changesMatch());
			Directory.Delete(dir, true);
		}
	}
}

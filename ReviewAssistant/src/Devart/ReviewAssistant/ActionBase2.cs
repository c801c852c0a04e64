namespace Devart.ReviewAssistant
{
  using System;
  using System.Linq;
  using Devart.ReviewAssistant.Common;
  using Devart.ReviewAssistant.Models;
  using Devart.ReviewAssistant.VersionControl;

  /// <summary>
  /// Adds a review of the revisions an IDE document stands for (the changesets of a TFS work
  /// item): a new review, as the board adds one, holding those revisions in the project's
  /// repository on the document's server.
  /// </summary>
  internal abstract class ActionBase2 : AddReviewAction
  {
    protected ActionBase2(IServiceProvider serviceProvider)
      : base(serviceProvider)
    {
    }

    /// <summary>
    /// The document whose revisions are reviewed; none here.
    /// </summary>
    protected virtual string GetActiveDocumentPath()
    {
      return string.Empty;
    }

    /// <summary>
    /// Without a repository on the document's server or without revisions the review stays empty.
    /// </summary>
    protected override Review CreateReviewInstance()
    {
      Review review = base.CreateReviewInstance();
      if (review == null)
        return null;

      var tfsRevisionProvider = GlobalServiceProvider.GetService<ITfsRevisionProvider>();
      tfsRevisionProvider.ServiceProvider = this._serviceProvider;
      VCRevision[] revisions = tfsRevisionProvider.GetRevisions(this.GetActiveDocumentPath());
      RepositoryInfo server = tfsRevisionProvider.ActiveRepositoryInfo;
      Repository repository = review.Project.Repositories.FirstOrDefault(item => !item.IsDeleted && item.Info.Type == server.Type &&
        string.Equals(item.Info.Host, server.Host, StringComparison.OrdinalIgnoreCase));
      if (repository == null || revisions.Length == 0)
        return review;

      string[] revisionIds = revisions.Select(item => item.Id).ToArray();
      using (VCConnection connection = VCConnectionFactory.CreateConnection(repository))
      {
        VCOperationResult<VCRevisionChange[]> changes = connection.GetChanges(revisionIds);
        if (changes.ResultType != VCOperationResultType.Success)
          return review;

        var reviewRepository = new ReviewRepository { Id = GuidHelper.NewGuid(), Review = review, RowInfo = RowInfo.Now };
        reviewRepository.RepositoryId = repository.Id;
        var edition = new ReviewEdition
        {
          EditionNo = 1,
          Id = GuidHelper.NewGuid(),
          ReviewRepository = reviewRepository,
          Revisions = new RevisionSet(revisionIds),
          BaseRevision = connection.GetParentRevisionId(revisionIds[0]).Value,
          RowInfo = RowInfo.Now
        };
        foreach (VCRevisionChange change in changes.Value)
        {
          edition.FileItems.Add(new FileItem
          {
            Id = GuidHelper.NewGuid(),
            RelativePath = change.RelativeFilePath,
            ReviewEdition = edition,
            Operation = change.ChangeType,
            RowInfo = RowInfo.Now
          });
        }
        reviewRepository.Editions.Add(edition);
        review.Repositories.Add(reviewRepository);
      }
      return review;
    }
  }
}

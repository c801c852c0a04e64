/*
 * Holds the location of one file as a repository plus a path relative to that repository, along
 * with the review and revision the file is viewed under. All values are set in the constructor
 * through private setters, and only ShowAllComments can be changed afterwards. AbsoluteFilePath
 * builds the full path on each read from the repository's working directory.
 */
using System;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Ties a file to its repository, an optional review and a revision. Repository is required,
    /// checked in the constructor; RelativePath is relative to the repository working directory.
    /// </summary>
    public class FileItemPath
    {
        private Repository repository;
        private Review review;
        private string relativePath;
        private string revisionId;
        private bool showAllComments;

        /// <summary>
        /// Only repository is checked. Review, relativePath and revisionId are stored as given, so
        /// each may be null or empty; for example, a caller may pass an empty revision id when
        /// there is no known revision.
        /// </summary>
        public FileItemPath(Repository repository, Review review, string relativePath, string revisionId, bool showAllComments)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");

            this.SetRepository(repository);
            this.Review = review;
            this.SetRelativePath(relativePath);
            this.SetRevisionId(revisionId);
            this.ShowAllComments = showAllComments;
        }

        public Repository Repository
        {
            get
            {
                return repository;
            }
        }
        private void SetRepository(Repository value)
        {
            repository = value;
        }

        public Review Review
        {
            get
            {
                return review;
            }
            private set
            {
                review = value;
            }
        }
        public string RelativePath
        {
            get
            {
                return relativePath;
            }
        }
        private void SetRelativePath(string value)
        {
            relativePath = value;
        }

        public string RevisionId
        {
            get
            {
                return revisionId;
            }
        }
        private void SetRevisionId(string value)
        {
            revisionId = value;
        }
        /// <summary>
        /// This is the only property with a public setter, so the flag can be toggled on a path
        /// object after it is built.
        /// </summary>
        public bool ShowAllComments
        {
            get
            {
                return showAllComments;
            }
            set
            {
                showAllComments = value;
            }
        }

        /// <summary>
        /// Joins the working directory with RelativePath. Repository is always non-null here,
        /// because the constructor rejects null.
        /// </summary>
        public string AbsoluteFilePath
        {
            get
            {
                if (Repository != null)
                {
                    // Nothing is cached, and the working directory is read from the repository on
                    // every call.
                    return Devart.Common.PathHelper.GetAbsolutePath(Repository.WorkingDirectory, this.RelativePath);
                }
                else
                {
                    return this.RelativePath;
                }
            }
        }
    }
}

using System;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Defines a filter for fetching revisions from the underlying versioning control system.
    /// </summary>
    public class VCRevisionsFilter
    {
        // These fields are immutable.
        private string parentRevisionId;
        private string descendantRevisionId;
        private int maxCount;
        private string branch;
        private string author;
        private string relativePath;
        private DateTime? startDate;
        private DateTime? endDate;

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionsFilter"/> class.
        /// </summary>
        /// <param name="parentRevisionId">The parent revision identifier.</param>
        public VCRevisionsFilter(string parentRevisionId)
            : this(parentRevisionId, string.Empty, 0, string.Empty, string.Empty, string.Empty, null, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionsFilter"/> class.
        /// </summary>
        /// <param name="parentRevisionId">The parent revision identifier.</param>
        /// <param name="maxCount">The maximum number of revisions in the collection.</param>
        /// <param name="branch">The branch where to fetch the revisions from.</param>
        /// <param name="author">The author for revision filtering.</param>
        /// <param name="relativePath">The relative path to include in search.</param>
        public VCRevisionsFilter(string parentRevisionId, int maxCount, string branch, string author, string relativePath)
            : this(parentRevisionId, string.Empty, maxCount, branch, author, relativePath, null, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionsFilter" /> class.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        public VCRevisionsFilter(DateTime? startDate, DateTime? endDate)
            : this(string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty, startDate, endDate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionsFilter" /> class.
        /// </summary>
        /// <param name="filter">The base filter.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        public VCRevisionsFilter(VCRevisionsFilter filter, DateTime? startDate, DateTime? endDate)
            : this(
                filter.ParentRevisionId,
                filter.DescendantRevisionId,
                filter.MaxCount,
                filter.Branch,
                filter.Author,
                filter.RelativePath,
                startDate,
                endDate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionsFilter"/> class.
        /// </summary>
        /// <param name="parentRevisionId">The parent revision identifier. Mutually exclusive with <paramref name="descendantRevisionId"/>.</param>
        /// <param name="descendantRevisionId">The descendant revision identifier. Mutually exclusive with <paramref name="parentRevisionId"/>.</param>
        /// <param name="maxCount">The maximum number of revisions in the collection.</param>
        public VCRevisionsFilter(string parentRevisionId, string descendantRevisionId, int maxCount)
            : this(parentRevisionId, descendantRevisionId, maxCount, string.Empty, string.Empty, string.Empty, null, null)
        { }

        private VCRevisionsFilter(
            string parentRevisionId,
            string descendantRevisionId,
            int maxCount,
            string branch,
            string author,
            string relativePath,
            DateTime? startDate,
            DateTime? endDate)
        {
            // Lifted comparison on DateTime? is false when either date is null, so an open-ended
            // range is accepted.
            if (startDate > endDate)
            {
                throw new ArgumentException("Date range is negative. Start date could not be greater than end date.");
            }
            
            ParentRevisionIdInternal(parentRevisionId);
            DescendantRevisionIdInternal(descendantRevisionId);
            // Zero becomes Int32.MaxValue to mean unlimited. Negative values are stored as they
            // are.
            if (maxCount == 0)
            {
                MaxCountInternal(Int32.MaxValue);
            }
            else
            {
                MaxCountInternal(maxCount);
            }
            BranchInternal(branch);
            AuthorInternal(author);
            RelativePathInternal(relativePath);
            StartDateInternal(startDate);
            EndDateInternal(endDate);
        }

        /// <summary>
        /// Gets the parent revision identifier.
        /// </summary>
        public string ParentRevisionId
        {
            get
            {
                return this.parentRevisionId;
            }
        }

        // Use safe property accesors.
        private void ParentRevisionIdInternal(string value)
        {
            parentRevisionId = value;
        }

        /// <summary>
        /// Gets the descendant revision identifier.
        /// </summary>
        public string DescendantRevisionId
        {
            get
            {
                return this.descendantRevisionId;
            }
        }

        // Use safe property accesors.
        private void DescendantRevisionIdInternal(string value)
        {
            descendantRevisionId = value;
        }
        
        /// <summary>
        /// Gets the maximum number of revisions in the collection.
        /// </summary>
        public int MaxCount
        {
            get
            {
                return this.maxCount;
            }
        }

        // Use safe property accesors.
        private void MaxCountInternal(int value)
        {
            maxCount = value;
        }

        /// <summary>
        /// Gets the branch where to fetch the revisions from.
        /// </summary>
        public string Branch
        {
            get
            {
                return this.branch;
            }
        }

        // Use safe property accesors.
        private void BranchInternal(string value)
        {
            branch = value;
        }

        /// <summary>
        /// Gets the author for revision filtering.
        /// </summary>
        public string Author
        {
            get
            {
                return this.author;
            }
        }

        // Use safe property accesors.
        private void AuthorInternal(string value)
        {
            author = value;
        }

        /// <summary>
        /// Gets the relative path to include in search.
        /// </summary>
        public string RelativePath
        {
            get
            {
                return this.relativePath;
            }
        }

        // Use safe property accesors.
        private void RelativePathInternal(string value)
        {
            relativePath = value;
        }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return startDate;
            }
        }

        // Use safe property accesors.
        private void StartDateInternal(DateTime? value)
        {
            startDate = value;
        }

        /// <summary>
        /// Gets the end date.
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
        }

        // Use safe property accesors.
        private void EndDateInternal(DateTime? value)
        {
            endDate = value;
        }
    }
}

/*
 * Entity Framework model of one numbered edition of a review's repository link, holding a base
 * revision, a revisions string and the file items in that edition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class ReviewEdition : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual string RevisionsEx { get; set; }
        public virtual string BaseRevision { get; set; }
        public virtual Int32 EditionNo { get; set; }
        /// <summary>
        /// Indexed, non-nullable link to the ReviewRepository row, so each edition belongs to
        /// exactly one such row and the editions of a row are found through the named index.
        /// </summary>
        [Index("ReviewEditionsReviewRepositoryIdIndex")]
        public virtual Guid ReviewRepositoryId { get; set; }

        [ForeignKey("ReviewRepositoryId")]
        public virtual ReviewRepository ReviewRepository { get; set; }
        public virtual ICollection<FileItem> FileItems { get; set; }

        #endregion

        #region Constructors

        public ReviewEdition()
        {
            RowInfo = new RowInfo();
        }

        #endregion

        #region IDeletableDataModel Members

        public virtual RowInfo RowInfo { get; set; }
        public virtual bool IsDeleted { get; set; }

        #endregion
    }
}

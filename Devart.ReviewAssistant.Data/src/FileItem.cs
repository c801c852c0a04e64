/*
 * Entity Framework model of one file path within a review edition, holding the operation done on
 * that file and an optional guessed assignee.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class FileItem : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual string RelativePath { get; set; }
        public virtual FileItemOperation Operation { get; set; }
        /// <summary>
        /// Non-nullable and indexed, so every file item belongs to one edition and an edition's
        /// files are found through the named index.
        /// </summary>
        [Index("FileItemsReviewEditionIdIndex")]
        public virtual Guid ReviewEditionId { get; set; }

        [ForeignKey("ReviewEditionId")]
        public virtual ReviewEdition Edition { get; set; }
        public virtual Guid? GuessedAssigneeId { get; set; }

        /// <summary>
        /// Navigation for GuessedAssigneeId despite its shorter name; null when no assignee was
        /// guessed.
        /// </summary>
        [ForeignKey("GuessedAssigneeId")]
        public virtual User User { get; set; }

        #endregion

        #region Constructors

        public FileItem()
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

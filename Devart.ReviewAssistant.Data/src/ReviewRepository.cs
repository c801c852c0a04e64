/*
 * Entity Framework model joining one review to one repository, with a flag that allows file
 * additions and the editions recorded for that pairing. Both foreign keys are non-nullable. It has
 * its own Guid Id, so the two keys together are not the primary key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class ReviewRepository : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual bool AllowFileAdd { get; set; }
        public virtual Guid RepositoryId { get; set; }

        [ForeignKey("RepositoryId")]
        public virtual Repository Repository { get; set; }

        public virtual Guid ReviewId { get; set; }

        [ForeignKey("ReviewId")]
        public virtual Review Review { get; set; }

        public virtual RowInfo RowInfo { get; set; }

        #endregion

        #region Constructors

        public ReviewRepository()
        {
            RowInfo = new RowInfo();
        }

        #endregion

        #region IDeletableDataModel Members

        public virtual bool IsDeleted { get; set; }
        public virtual ICollection<ReviewEdition> Editions { get; set; }

        #endregion
    }
}

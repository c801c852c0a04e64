/*
 * Entity Framework model linking a user to a project with a role. It has its own Guid Id instead
 * of a key built from the two foreign keys, so the mapping here does not by itself make a
 * user-project pair unique.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class ProjectUser : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual ProjectRole Role { get; set; }
        public virtual Guid UserId { get; set; }

        [ForeignKey("UserId")]
        public virtual User User { get; set; }

        public virtual Guid ProjectId { get; set; }

        [ForeignKey("ProjectId")]
        public virtual Project Project { get; set; }

        #endregion

        #region Constructors

        public ProjectUser()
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

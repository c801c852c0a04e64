/*
 * Entity Framework model of a project with its workflow options and its links to an external
 * server, owning comments, member records and repositories as collections.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Data
{
    public class Project : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual bool SimpleWorkflow { get; set; }
        public virtual string ExternalServerUrl { get; set; }
        public virtual string ExternalProjectId { get; set; }
        public virtual bool AllowReviewWithoutReviewers { get; set; }
        public virtual ICollection<Comment> Comments { get; set; }
        /// <summary>
        /// Members are reached through ProjectUser rows, which carry each member's role, rather
        /// than through a direct User collection.
        /// </summary>
        public virtual ICollection<ProjectUser> ProjectMembers { get; set; }
        public virtual ICollection<Repository> Repositories { get; set; }

        #endregion

        #region Constructors

        public Project()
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

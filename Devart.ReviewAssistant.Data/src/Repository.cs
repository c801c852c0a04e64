/*
 * Entity Framework model of a source repository within a required project, with an Info object, a
 * default working directory and a description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class Repository : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }

        public virtual RepositoryInfo Info { get; set; }

        public virtual string DefaultWorkingDirectory { get; set; }

        public virtual string Description { get; set; }

        public virtual Guid ProjectId { get; set; }

        [ForeignKey("ProjectId")]
        public virtual Project Project { get; set; }
        public virtual RowInfo RowInfo { get; set; }
        public virtual bool IsDeleted { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Info and RowInfo are created here, so a new instance never has either of them null.
        /// </summary>
        public Repository()
        {
            Info = new RepositoryInfo();
            RowInfo = new RowInfo();
        }

        #endregion
    }
}

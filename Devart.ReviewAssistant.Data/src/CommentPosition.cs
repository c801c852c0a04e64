/*
 * Entity Framework model of where a comment sits in one revision of a file, keyed by the pair of
 * CommentId and Revision.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class CommentPosition : IRowInfoDataModel
    {
        #region Properties

        /// <summary>
        /// First part of the composite key, with its own index so a comment's positions can be
        /// found without the Revision part.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        [Index("CommentPositionsCommentIdIndex")]
        public virtual System.Guid CommentId { get; set; }

        [ForeignKey("CommentId")]
        public virtual Comment Comment { get; set; }

        private string _revision;

        [Key]
        [Column(Order = 2)]
        public virtual string Revision
        {
            get { return _revision; }
            // Null is stored as an empty string, and the constructor sets the same default, so
            // this key column is never null; setting null and then reading returns an empty
            // string.
            set
            {
                if (value == null)
                {
                    _revision = string.Empty;
                    return;
                }
                _revision = value;
            }
        }

        public virtual string RelativePath { get; set; }

        public virtual string CodeSnapEx { get; set; }

        #endregion

        #region Constructors

        public CommentPosition()
        {
            RowInfo = new RowInfo();
            _revision = string.Empty;
        }

        #endregion

        #region IRowInfoDataModel Members

        public virtual RowInfo RowInfo { get; set; }

        #endregion
    }
}

/*
 * Complex type holding creation time, modification time and version, mapped into the owning
 * entity's table as the Created, Modified and Version columns. Its setters are private, so the
 * values change only by building a new instance.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    [ComplexType]
    public class RowInfo
    {
        #region Properties

        [Column("Created")]
        public DateTime Created { get; private set; }

        [Column("Modified")]
        public DateTime Modified { get; private set; }

        [Column("Version")]
        public int Version { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both dates at DateTime.MinValue and Version at 0.
        /// </summary>
        public RowInfo()
        {
        }

        public RowInfo(DateTime created, DateTime modified, int version)
        {
            Created = created;
            Modified = modified;
            Version = version;
        }

        /// <summary>
        /// Copies both timestamps and replaces only the version, without refreshing Modified; for
        /// example, an old (c, m, 3) with newVersion 4 gives (c, m, 4).
        /// </summary>
        public RowInfo(RowInfo oldRowInfo, int newVersion)
        {
            Created = oldRowInfo.Created;
            Modified = oldRowInfo.Modified;
            Version = newVersion;
        }

        #endregion

        #region Static

        public static RowInfo Now
        {
            get { return new RowInfo(DateTimeHelper.Now, DateTimeHelper.Now, 0); }
        }

        #endregion
    }
}

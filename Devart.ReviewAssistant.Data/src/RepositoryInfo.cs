/*
 * Complex type storing a repository's type, host and remote directory as the Type, Host and
 * RemoteDirectory columns of the owning entity's table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    [ComplexType]
    public class RepositoryInfo
    {
        /// <summary>
        /// Leaves Host and RemoteDirectory null; Entity Framework uses this constructor to
        /// materialize the type.
        /// </summary>
        public RepositoryInfo()
        {
        }

        public RepositoryInfo(RepositoryType type, string host, string remoteDirectory)
        {
            Type = type;
            Host = host;
            RemoteDirectory = remoteDirectory;
        }

        [Column("Type")]
        public RepositoryType Type { get; private set; }
        [Column("Host")]
        public string Host { get; private set; }
        [Column("RemoteDirectory")]
        public string RemoteDirectory { get; private set; }
    }
}

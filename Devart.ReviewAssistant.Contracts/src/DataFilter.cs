using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Contracts
{
    /// <summary>
    /// A filter to be used in GetComments method.
    /// </summary>
    [DataContract]
    public class DataFilter
    {
        public DataFilter()
        {
            // -1 is the default only for filters built in code. DataContractSerializer skips
            // constructors, so a received filter without Version gets 0.
            Version = -1;
        }

        /// <summary>
        /// Specifies filter mode.
        /// </summary>
        [DataMember]
        public DataFilterType FilterType { get; set; }

        [DataMember]
        public ProjectFilter ProjectFilter { get; set; }

        /// <summary>
        /// The version of the comments to filter. Does not work for single project filter.
        /// </summary>
        [DataMember]
        public int Version { get; set; }

        /// <summary>
        /// To filter comments and replies with version since this version. Does not work for single project filter.
        /// </summary>
        [DataMember]
        public int? VersionSince { get; set; }
    }
}

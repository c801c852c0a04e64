using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Contracts
{
    /// <summary>
    /// Returned as a response when getting comments log.
    /// </summary>
    [DataContract]
    public class CommentLogData
    {
        /// <summary>
        /// The constructor leaves both members null, so readers must allow for unset entries and
        /// texts.
        /// </summary>
        public CommentLogData()
        { }

        [DataMember]
        public LogEntry[] LogEntries { get; set; }

        [DataMember]
        public Dictionary<Guid, string> CommentTexts { get; set; }
    }
}

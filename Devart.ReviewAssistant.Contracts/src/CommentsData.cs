/*
 * Serializable data contract carrying comments, replies and their positions, plus Guid lists of
 * removed comments and replies, exchanged when comments are read or written.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Contracts
{
    /// <summary>
    /// Returned as a response when getting and setting comments.
    /// </summary>
    [DataContract]
    public class CommentsData
    {
        public CommentsData()
        { }

        [DataMember]
        public Comment[] Comments { get; set; }

        [DataMember]
        public Reply[] Replies { get; set; }

        [DataMember]
        public CommentPosition[] Positions { get; set; }

        /// <summary>
        /// Removed comments travel as Guids only, not as full Comment records.
        /// </summary>
        [DataMember]
        public Guid[] RemovedComments { get; set; }

        [DataMember]
        public Guid[] RemovedReplies { get; set; }
    }
}

/*
 * Serializable data contract bundling project and user records with the Guids of removed projects
 * and the Guid of the current user.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Contracts
{
    /// <summary>
    /// Contains information about registered users and projects.
    /// </summary>
    [DataContract]
    public class HierarchyData
    {
        public HierarchyData()
        {}

        [DataMember]
        public ProjectInfo[] Projects { get; set; }

        [DataMember]
        public User[] Users { get; set; }

        /// <summary>
        /// Removed projects travel as Guids only, not as ProjectInfo records.
        /// </summary>
        [DataMember]
        public Guid[] RemovedProjects { get; set; }

        [DataMember]
        public Guid CurrentUserGuid { get; set; }
    }
}

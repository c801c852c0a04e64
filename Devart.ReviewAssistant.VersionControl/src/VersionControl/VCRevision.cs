using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Represents a revision on the versioning control system.
    /// </summary>
    public class VCRevision : IEquatable<VCRevision>
    {
        private string author;
        private string branch;
        private IList<VCRevision> children;
        private DateTime dateTime;
        private string description;
        private string displayId;
        private string id;
        private IList<VCRevision> parents;

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevision"/> class.
        /// </summary>
        /// <param name="id">An identifier for this revision.</param>
        public VCRevision(string id)
            : this(id, id, string.Empty, DateTime.MinValue, string.Empty, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevision"/> class.
        /// </summary>
        /// <param name="id">An identifier for this revision.</param>
        /// <param name="displayId">A string representation of this revision.</param>
        /// <param name="author">The author who created the revision.</param>
        /// <param name="dateTime">The <see cref="System.DateTime"/> when the revision was created.</param>
        /// <param name="description">The description of the changes applied for this revision.</param>
        public VCRevision(string id, string displayId, string author, DateTime dateTime, string description)
            : this(id, displayId, author, dateTime, description, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevision"/> class.
        /// </summary>
        /// <param name="id">An identifier for this revision.</param>
        /// <param name="displayId">A string representation of this revision.</param>
        /// <param name="author">The author who created the revision.</param>
        /// <param name="dateTime">The <see cref="System.DateTime"/> when the revision was created.</param>
        /// <param name="description">The description of the changes applied for this revision.</param>
        /// <param name="branch">The branch name from which this revision was made (if the underlying
        /// versioning control system does not support branches, this value should be ignored).</param>
        public VCRevision(string id, string displayId, string author, DateTime dateTime, string description, string branch)
        {
            IdInternal(id);
            DisplayIdInternal(displayId);
            AuthorInternal(author);
            DateTimeInternal(dateTime);
            DescriptionInternal(description);
            BranchInternal(branch);
            // Every revision starts with empty, mutable child and parent lists. Callers link the
            // graph by adding to these lists; the list instances are never replaced.
            ChildrenInternal(new List<VCRevision>());
            ParentsInternal(new List<VCRevision>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevision"/> class with the changes of the revision.
        /// </summary>
        /// <param name="changes">The changes of the revision, folders included.</param>
        public VCRevision(string id, string displayId, string author, DateTime dateTime, string description, VCRevisionChange[] changes)
            : this(id, displayId, author, dateTime, description)
        {
            Changes = changes;
        }

        /// <summary>
        /// Gets the changes given at construction, or null.
        /// </summary>
        public IList<VCRevisionChange> Changes { get; private set; }

        /// <summary>
        /// Gets the author who created the revision.
        /// </summary>
        public string Author
        {
            get
            {
                return this.author;
            }
        }

        // Use safe property accesors.
        private void AuthorInternal(string value)
        {
            this.author = value;
        }

        /// <summary>
        /// Gets the branch name from which this revision was made
        /// (if the underlying versioning control system does not support branches,
        /// this value should be ignored).
        /// </summary>
        public string Branch
        {
            get
            {
                return this.branch;
            }
        }

        // Use safe property accesors.
        private void BranchInternal(string value)
        {
            this.branch = value;
        }

        /// <summary>
        /// Gets the children revision of this revision.
        /// </summary>
        public IList<VCRevision> Children
        {
            get
            {
                return this.children;
            }
        }

        // Use safe property accesors.
        private void ChildrenInternal(IList<VCRevision> value)
        {
            this.children = value;
        }

        /// <summary>
        /// Gets the <see cref="System.DateTime"/> when the revision was created.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return this.dateTime;
            }
        }

        // Use safe property accesors.
        private void DateTimeInternal(DateTime value)
        {
            this.dateTime = value;
        }

        /// <summary>
        /// Gets the description of the changes applied for this revision.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
        }

        // Use safe property accesors.
        private void DescriptionInternal(string value)
        {
            this.description = value;
        }

        /// <summary>
        /// Gets a string representation of this revision.
        /// </summary>
        public string DisplayId
        {
            get
            {
                return this.displayId;
            }
        }

        // Use safe property accesors.
        private void DisplayIdInternal(string value)
        {
            this.displayId = value;
        }

        /// <summary>
        /// Gets an identifier for this revision.
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        // Use safe property accesors.
        private void IdInternal(string value)
        {
            this.id = value;
        }

        /// <summary>
        /// Gets the parents revision of this revision.
        /// </summary>
        public IList<VCRevision> Parents
        {
            get
            {
                return this.parents;
            }
        }

        // Use safe property accesors.
        private void ParentsInternal(IList<VCRevision> value)
        {
            this.parents = value;
        }

        /// <summary>
        /// Determines whether the specified <see cref="VCRevision"/> is equal to the current instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with
        /// the current instance.</param>
        /// <returns>
        /// True if the specified object is equal to the current instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            var other = obj as VCRevision;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="VCRevision"/> is equal to the current <see cref="VCRevision"/>.
        /// </summary>
        /// <param name="other">The <see cref="VCRevision"/> to compare with the current <see cref="VCRevision"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="VCRevision"/> is equal to the current <see cref="VCRevision"/>;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(VCRevision other)
        {
            if (other == null)
            {
                return false;
            }
            // Id comparison is ordinal and case-sensitive, so "ABC" and "abc" are different
            // revisions.
            return Id == other.Id;
        }

        /// <summary>
        /// Returns a hash code for the current instance.
        /// </summary>
        /// <returns>
        /// A hash code for the current instance.
        /// </returns>
        public override int GetHashCode()
        {
            // A null Id throws NullReferenceException here, while Equals would still treat two
            // null Ids as equal.
            return Id.GetHashCode();
        }
    }
}

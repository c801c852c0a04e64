using System;
using System.Xml.Serialization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// The reviewer groups of the reviews the user created last, newest first.
    /// </summary>
    public class RecentReviewersOptions : ModelBase<RecentReviewersOptions>
    {
        private readonly MruList<UserGroup> reviewers = new MruList<UserGroup>(10);

        public RecentReviewersOptions()
        {
            reviewers.Changed += ReviewersChanged;
        }

        [XmlArrayItem("Group")]
        public MruList<UserGroup> Reviewers
        {
            get { return reviewers; }
        }

        /// <summary>
        /// The oldest group is added first, so the order is kept.
        /// </summary>
        protected override void AssignInternal(RecentReviewersOptions obj)
        {
            reviewers.Clear();
            for (int i = obj.Reviewers.Count - 1; i >= 0; i--)
                reviewers.Add(obj.Reviewers[i]);
        }

        private void ReviewersChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }
}

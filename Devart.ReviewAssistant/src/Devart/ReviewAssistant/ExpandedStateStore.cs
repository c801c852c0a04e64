using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The kinds of board entries whose expanded state is kept.
    /// </summary>
    public enum ReviewViewEntityType
    {
        Review,
        Comment,
        Repository
    }

    /// <summary>
    /// Remembers for this session which board entries were expanded, so a rebuilt list shows them
    /// as the user left them. An entry never expanded is collapsed.
    /// </summary>
    public class ExpandedStateStore
    {
        private static readonly ExpandedStateStore instance = new ExpandedStateStore();
        private readonly Dictionary<KeyValuePair<Guid, ReviewViewEntityType>, bool> states = new Dictionary<KeyValuePair<Guid, ReviewViewEntityType>, bool>();
        private readonly Dictionary<Guid, Tuple<int, int>> selectedRanges = new Dictionary<Guid, Tuple<int, int>>();

        private ExpandedStateStore()
        {
        }

        public static ExpandedStateStore Instance
        {
            get { return instance; }
        }

        public static ExpandedStateStore GetInstance()
        {
            return instance;
        }

        public bool GetExpanded(Guid id, ReviewViewEntityType entityType)
        {
            bool expanded;
            states.TryGetValue(new KeyValuePair<Guid, ReviewViewEntityType>(id, entityType), out expanded);
            return expanded;
        }

        public void SetExpanded(Guid id, ReviewViewEntityType entityType, bool expanded)
        {
            states[new KeyValuePair<Guid, ReviewViewEntityType>(id, entityType)] = expanded;
        }

        /// <summary>
        /// The editions a review repository was left showing; (-1, -1) when none were chosen.
        /// </summary>
        public Tuple<int, int> GetSelectedRange(Guid reviewRepositoryId)
        {
            Tuple<int, int> range;
            return selectedRanges.TryGetValue(reviewRepositoryId, out range) ? range : Tuple.Create(-1, -1);
        }

        public void SetSelectedRange(Guid reviewRepositoryId, int leftPosition, int rightPosition)
        {
            selectedRanges[reviewRepositoryId] = Tuple.Create(leftPosition, rightPosition);
        }
    }
}

/*
 * Keeps, for each repository type, a list of author names. Every list is created through
 * GetAuthors, which subscribes the options to that list's Changed event, so an edit to any list is
 * reported as a change of these options.
 */
using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// The authors the revision chooser offers, per kind of repository.
    /// </summary>
    public class RevisionFilterOptions : ModelBase<RevisionFilterOptions>
    {
        private readonly Dictionary<RepositoryType, ItemCollection<string>> authors = new Dictionary<RepositoryType, ItemCollection<string>>();
        private readonly DictionarySerializationAdapter<RepositoryType, ItemCollection<string>> authorsAdapter;

        public RevisionFilterOptions()
        {
            authorsAdapter = DictionarySerializationAdapter.From(authors);
        }

        public DictionarySerializationAdapter<RepositoryType, ItemCollection<string>> Authors
        {
            get { return authorsAdapter; }
        }

        public ItemCollection<string> GetAuthors(RepositoryType type)
        {
            ItemCollection<string> list;
            // The first request for a type creates, subscribes and stores an empty list. Creating
            // the list reports no change.
            if (!authors.TryGetValue(type, out list))
            {
                list = new ItemCollection<string>();
                list.Changed += AuthorsChanged;
                authors.Add(type, list);
            }
            return list;
        }

        protected override void AssignInternal(RevisionFilterOptions obj)
        {
            // This merges rather than replaces: types missing from obj keep their lists. Going
            // through GetAuthors ensures each receiving list is subscribed.
            foreach (KeyValuePair<RepositoryType, ItemCollection<string>> item in obj.authors)
                GetAuthors(item.Key).Assign(item.Value);
        }

        private void AuthorsChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }
}

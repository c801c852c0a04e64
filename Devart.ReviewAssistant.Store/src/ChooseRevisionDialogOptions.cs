/*
 * Keeps layout settings for a revision-selection dialog and a table of RevisionFilter values keyed
 * by repository id, as a ModelBase that reports changes. Each scalar setter does nothing when the
 * value is unchanged; otherwise it assigns the value and calls OnChange between BeginUpdate and
 * EndUpdate. XML serialization reaches the filter table only through an adapter created once over
 * that same dictionary, so the table is cleared and refilled rather than replaced. AssignInternal
 * copies another instance's table and scalar values into this one.
 */
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace Devart.ReviewAssistant.Store
{
    public class ChooseRevisionDialogOptions : ModelBase<ChooseRevisionDialogOptions>
    {
        /// <summary>
        /// Never reassigned after construction, because the adapter below is bound to this
        /// dictionary instance.
        /// </summary>
        private Dictionary<Guid, RevisionFilter> revisionFilterTable;
        private DictionarySerializationAdapter<Guid, RevisionFilter> revisionFilterAdapter;
        private bool maximize;
        private double revisionsRowHeight;
        private double filesRowHeight;
        private Size windowSize;

        public ChooseRevisionDialogOptions()
        {
            revisionFilterTable = new Dictionary<Guid, RevisionFilter>();
            revisionFilterAdapter = DictionarySerializationAdapter.From(revisionFilterTable);
        }

        public bool Maximize
        {
            get { return maximize; }
            set
            {
                if (maximize != value)
                {
                    // The try/finally keeps BeginUpdate and EndUpdate balanced even if OnChange
                    // throws.
                    BeginUpdate();
                    try
                    {
                        maximize = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public double RevisionsRowHeight
        {
            get { return revisionsRowHeight; }
            set
            {
                // double values are compared exactly, so any difference at all counts as a change.
                if (revisionsRowHeight != value)
                {
                    BeginUpdate();
                    try
                    {
                        revisionsRowHeight = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public double FilesRowHeight
        {
            get { return filesRowHeight; }
            set
            {
                if (filesRowHeight != value)
                {
                    BeginUpdate();
                    try
                    {
                        filesRowHeight = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public Size WindowSize
        {
            get { return windowSize; }
            set
            {
                // Size is a value type, so the comparison is made on its width and height.
                if (windowSize != value)
                {
                    BeginUpdate();
                    try
                    {
                        windowSize = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Serialized as an element named ChooseRevisionDialogOptions holding one Repository item
        /// per entry, and hidden from editor member lists.
        /// </summary>
        [XmlArrayItem("Repository")]
        [XmlArray("ChooseRevisionDialogOptions")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DictionarySerializationAdapter<Guid, RevisionFilter> ChooseRevisionDialogSerializationAdapter
        {
            get { return revisionFilterAdapter; }
        }

        public RevisionFilter GetRevisionFilter(Guid repositoryId)
        {
            RevisionFilter filter;
            // When no filter is stored for the repository, TryGetValue leaves the default value,
            // which is returned as is.
            this.revisionFilterTable.TryGetValue(repositoryId, out filter);
            return filter;
        }

        /// <summary>
        /// Adds the entry or overwrites it; unlike the setters, it raises OnChange without an
        /// equality check or BeginUpdate.
        /// </summary>
        public void SetRevisionFilter(Guid repositoryId, RevisionFilter filter)
        {
            this.revisionFilterTable[repositoryId] = filter;
            this.OnChange();
        }

        protected override void AssignInternal(ChooseRevisionDialogOptions obj)
        {
            // Clearing first means a null source leaves an empty table while keeping the current
            // scalar values.
            this.revisionFilterTable.Clear();

            if (obj != null)
            {
                foreach (KeyValuePair<Guid, RevisionFilter> item in obj.revisionFilterTable)
                {
                    // Add cannot hit a duplicate key, because the source is a dictionary and this
                    // table was just cleared. The values are copied as they are, not cloned.
                    this.revisionFilterTable.Add(item.Key, item.Value);
                }

                // The values go through the property setters, so only those that differ raise a
                // change.
                this.Maximize = obj.Maximize;
                this.RevisionsRowHeight = obj.RevisionsRowHeight;
                this.FilesRowHeight = obj.FilesRowHeight;
                this.WindowSize = obj.WindowSize;
            }
        }
    }
}

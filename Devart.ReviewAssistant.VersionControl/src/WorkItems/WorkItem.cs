using System;
using System.Globalization;

namespace Devart.ReviewAssistant.WorkItems
{
    /// <summary>
    /// Represents a work item in the ITS.
    /// </summary>
    public class WorkItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkItem"/> class.
        /// </summary>
        public WorkItem()
        {
        }

        /// <summary>
        /// Gets or sets the identifier of the work item.
        /// </summary>
        public int Id
        {
            // Id defaults to 0 and Title to null, so ToString on a new instance gives "0: ".
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Gets or sets the title of the work item.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Gets or sets the uri of the work item.
        /// </summary>
        public Uri Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }

        /// <summary>
        /// Returns the work item's title representation in the string form.
        /// </summary>
        /// <returns>A string that represents the work item title.</returns>
        public override string ToString()
        {
            // The current culture affects only how Id is formatted.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}", Id, Title);
        }

        private int id;
        private string title;
        private Uri uri;
    }
}

/*
 * Keeps the board's layout type and the sizes of its three panes as a model that reports its
 * changes. Each pane size has a fixed, shared SizeValues set holding its collapsed, minimum,
 * maximum and default values. The size fields start at those defaults. The limits are marked
 * XmlIgnore and have no setters, so only the layout and the sizes are written when serialized.
 * Each setter stores a value only when it differs and then calls Change, which calls OnChange
 * between BeginUpdate and EndUpdate. AssignInternal copies all four values through those setters.
 */
using System.Xml.Serialization;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// How the board arranges the review list, the current review and the comments.
    /// </summary>
    public enum LayoutType
    {
        Normal,
        Mixed1,
        Mixed2,
        Details
    }

    /// <summary>
    /// The limits of a pane size: below MinValue the pane collapses to CollapsedValue.
    /// </summary>
    public class SizeValues
    {
        /// <summary>
        /// The four values are only stored here. Nothing in this class checks them against each
        /// other or applies them to a size.
        /// </summary>
        public SizeValues(double collapsedValue, double minValue, double maxValue, double defaultValue)
        {
            CollapsedValue = collapsedValue;
            MinValue = minValue;
            MaxValue = maxValue;
            DefaultValue = defaultValue;
        }

        public double CollapsedValue { get; private set; }

        public double MinValue { get; private set; }

        public double MaxValue { get; private set; }

        public double DefaultValue { get; private set; }
    }

    /// <summary>
    /// The board's layout and the sizes of its panes.
    /// </summary>
    public class LayoutOptions : ModelBase<LayoutOptions>
    {
        /// <summary>
        /// These are static, so every LayoutOptions shares them. For example, the review list in
        /// the horizontal layout has a collapsed size of 0, a minimum of 150, a maximum of 1000 and
        /// a starting size of 300.
        /// </summary>
        private static readonly SizeValues reviewListHorizontalSizeValues = new SizeValues(0, 150, 1000, 300);
        private static readonly SizeValues reviewListMixedSizeValues = new SizeValues(0, 100, 1000, 200);
        private static readonly SizeValues reviewHorizontalSizeValues = new SizeValues(0, 100, 1000, 250);

        /// <summary>
        /// Starts as Normal, the zero member of LayoutType.
        /// </summary>
        private LayoutType layout;
        /// <summary>
        /// The fields start at their panes' defaults, so a new instance has 300, 200 and 250.
        /// </summary>
        private double reviewListHorizontalSize = reviewListHorizontalSizeValues.DefaultValue;
        private double reviewListMixedSize = reviewListMixedSizeValues.DefaultValue;
        private double reviewHorizontalSize = reviewHorizontalSizeValues.DefaultValue;

        /// <summary>
        /// Left out of serialization because it is fixed per type and not a user setting.
        /// </summary>
        [XmlIgnore]
        public SizeValues ReviewListHorizontalSizeValues
        {
            get { return reviewListHorizontalSizeValues; }
        }

        [XmlIgnore]
        public SizeValues ReviewListMixedSizeValues
        {
            get { return reviewListMixedSizeValues; }
        }

        [XmlIgnore]
        public SizeValues ReviewHorizontalSizeValues
        {
            get { return reviewHorizontalSizeValues; }
        }

        public LayoutType Layout
        {
            get { return layout; }
            set
            {
                if (layout != value)
                {
                    layout = value;
                    Change();
                }
            }
        }

        public double ReviewListHorizontalSize
        {
            get { return reviewListHorizontalSize; }
            set
            {
                // The doubles are compared exactly. The value is stored as given, with no clamping
                // to the limits in SizeValues.
                if (reviewListHorizontalSize != value)
                {
                    reviewListHorizontalSize = value;
                    Change();
                }
            }
        }

        public double ReviewListMixedSize
        {
            get { return reviewListMixedSize; }
            set
            {
                if (reviewListMixedSize != value)
                {
                    reviewListMixedSize = value;
                    Change();
                }
            }
        }

        public double ReviewHorizontalSize
        {
            get { return reviewHorizontalSize; }
            set
            {
                if (reviewHorizontalSize != value)
                {
                    reviewHorizontalSize = value;
                    Change();
                }
            }
        }

        /// <summary>
        /// The values are copied through the setters in the order layout, then the three sizes.
        /// Only the ones that differ raise a change.
        /// </summary>
        protected override void AssignInternal(LayoutOptions obj)
        {
            Layout = obj.Layout;
            ReviewListHorizontalSize = obj.ReviewListHorizontalSize;
            ReviewListMixedSize = obj.ReviewListMixedSize;
            ReviewHorizontalSize = obj.ReviewHorizontalSize;
        }

        private void Change()
        {
            BeginUpdate();
            try
            {
                OnChange();
            }
            finally
            {
                EndUpdate();
            }
        }
    }
}

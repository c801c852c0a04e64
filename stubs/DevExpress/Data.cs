// Stand-in for DevExpress.Data (sorting, summaries, filter criteria), which is not served: only the
// members that Devart.ReviewAssistant.Reports uses. See Xmlns.cs.
namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public enum SummaryItemType
    {
        Sum,
        Average,
        Count,
        Custom
    }

    public enum CustomSummaryProcess
    {
        Start,
        Calculate,
        Finalize
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// A filter criteria; the stand-in keeps the text it was parsed from.
    /// </summary>
    public class CriteriaOperator
    {
        private readonly string text;

        private CriteriaOperator(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Null for an empty text, as the library does.
        /// </summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return string.IsNullOrEmpty(criteria) ? null : new CriteriaOperator(criteria);
        }

        public string LegacyToString()
        {
            return text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class OperandProperty
    {
        public string PropertyName { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode
    {
        Default,
        DisplayText,
        Custom
    }

    public enum ColumnGroupInterval
    {
        Default,
        DisplayText
    }
}

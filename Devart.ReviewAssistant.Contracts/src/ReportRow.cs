using System.Text;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// One report line: an array of cells, typed as the ReportValue base, rendered as text through
  /// each cell's DisplayString.
  /// </summary>
  [DataContract]
  public sealed class ReportRow
  {
    #region Constructors
    public ReportRow()
    {
    }
    #endregion

    #region Properties
    [DataMember]
    public ReportValue[] Values { get; set; }
    #endregion
    
    #region Methods
    public override string ToString()
    {
      // A null array shows as "{no values}", and an empty one as "{ }".
      if (Values == null)
        return "{no values}";

      StringBuilder sb = new StringBuilder();
      sb.Append('{');
      for (int i = 0; i < Values.Length; i++)
      {
        // Every cell gets a leading space and all but the first a comma, so cells "A" and "5" give
        // "{ A, 5 }".
        if (i > 0)
          sb.Append(',');
        sb.Append(' ');
        sb.Append(Values[i].DisplayString);
      }
      sb.Append(" }");
      return sb.ToString();
    }
    #endregion
  }
}

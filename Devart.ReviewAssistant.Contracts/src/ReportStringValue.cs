/*
 * Report cell holding a string. A null string shows as empty text and sorts before any other
 * value.
 */
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportStringValue : ReportComparableValue<string>
  {
    #region Constructors
    public ReportStringValue(string value) : base(value)
    {
    }
    #endregion
  }
}

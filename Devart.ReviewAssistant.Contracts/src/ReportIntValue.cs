/*
 * Report cell holding an int, displayed, hashed and ordered by that number.
 */
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportIntValue : ReportComparableValue<int>
  {
    #region Constructors
    public ReportIntValue(int value) : base(value)
    {
    }
    #endregion
  }
}

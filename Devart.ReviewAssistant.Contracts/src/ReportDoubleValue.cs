/*
 * Report cell holding a double, displayed, hashed and ordered by that number.
 */
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportDoubleValue : ReportComparableValue<double>
  {
    #region Constructors
    public ReportDoubleValue(double value) : base(value)
    {
    }
    #endregion
  }
}

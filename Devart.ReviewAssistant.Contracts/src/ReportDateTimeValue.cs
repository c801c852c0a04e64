/*
 * Report cell holding a DateTime, displayed, hashed and ordered through the comparable base class.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportDateTimeValue : ReportComparableValue<DateTime>
  {
    #region Constructors
    public ReportDateTimeValue(DateTime value) : base(value)
    {
    }
    #endregion
  }
}

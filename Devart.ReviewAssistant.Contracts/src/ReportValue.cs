/*
 * Non-generic root of all report cells, so a row can hold cells of mixed kinds in one ReportValue
 * array.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// These attributes list the concrete cell types, so the data-contract serializer can send and
  /// rebuild each cell's runtime type.
  /// </summary>
  [KnownType(typeof(ReportIntValue))]
  [KnownType(typeof(ReportProjectValue))]
  [KnownType(typeof(ReportDoubleValue))]
  [KnownType(typeof(ReportReviewValue))]
  [KnownType(typeof(ReportDateTimeValue))]
  [KnownType(typeof(ReportRevisionStatusValue))]
  [KnownType(typeof(ReportStringValue))]
  [KnownType(typeof(ReportUserValue))]
  [DataContract]
  public abstract class ReportValue : IComparable
  {
    #region Constructors
    protected ReportValue()
    {
    }
    #endregion

    #region Methods
    public abstract string DisplayString { get; }

    public abstract int CompareTo(object obj);
    #endregion
  }
}

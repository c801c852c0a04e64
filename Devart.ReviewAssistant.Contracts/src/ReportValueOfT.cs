/*
 * Generic layer over ReportValue where each subclass names itself as TReportValue. It routes
 * ToString, Equals, GetHashCode and the untyped CompareTo into the typed members a subclass
 * supplies.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public abstract class ReportValue<TReportValue> : ReportValue, IComparable<TReportValue>, IEquatable<TReportValue>
    where TReportValue : ReportValue<TReportValue>
  {
    #region Constructors
    protected ReportValue()
    {
    }
    #endregion
    
    #region Overrides
    public sealed override string ToString()
    {
      return DisplayString;
    }
    #endregion

    #region IEquatable Members
    public bool Equals(TReportValue other)
    {
      // Equality is defined as a comparison result of zero, so ordering and equality cannot
      // disagree.
      return other != null && CompareTo(other) == 0;
    }
    #endregion

    #region Methods
    public abstract int HashCode { get; }
    public abstract int CompareTo(TReportValue other);

    /// <summary>
    /// Sealed, so the hash always comes from the subclass's HashCode.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return HashCode;
    }

    public sealed override bool Equals(object obj)
    {
      // An object of another type becomes null here and so compares unequal.
      var other = obj as TReportValue;
      return Equals(other);
    }

    public sealed override int CompareTo(object obj)
    {
      var other = obj as TReportValue;
      // A null argument or a cell of another type gives -1 instead of an exception.
      if (other == null)
        return -1;
      return CompareTo(other);
    }
    #endregion
  }
}

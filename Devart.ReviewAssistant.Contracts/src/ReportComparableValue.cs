/*
 * Base for report cells that wrap a single value of a comparable type. Display text, hash code and
 * ordering are all taken from that value. Subclasses only choose the type.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public abstract class ReportComparableValue<TValue> : ReportValue<ReportComparableValue<TValue>>
    where TValue : IComparable<TValue>
  {
    #region Constructors
    public ReportComparableValue(TValue value)
    {
      Value = value;
    }
    #endregion
    
    #region Overrides
    public override string DisplayString
    {
      // Value can be null only for reference types such as string. A null value shows as empty
      // text and hashes to 0.
      get { return Value == null ? string.Empty : Value.ToString(); }
    }

    public sealed override int HashCode
    {
      get { return Value == null ? 0 : Value.GetHashCode(); }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Value
    /// </summary>
    [DataMember]
    public TValue Value { get; private set; }
    #endregion
    
    #region Methods
    public sealed override int CompareTo(ReportComparableValue<TValue> other)
    {
      // A null value sorts before any non-null one and equals another null. For example, null
      // against "a" gives -1.
      if (Value == null)
      {
        if (other.Value != null)
          return -1;
        return 0;
      }

      // A non-null value uses the type's own CompareTo; for example, 3 against 5 gives a negative
      // number.
      return Value.CompareTo(other.Value);
    }
    #endregion
  }
}

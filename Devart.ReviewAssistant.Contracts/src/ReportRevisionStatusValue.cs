/*
 * Report cell holding a RevisionStatus. The enum's own name is the display text, and the
 * underlying enum value gives the ordering.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportRevisionStatusValue : ReportValue
  {
    #region Constructors
    public ReportRevisionStatusValue(RevisionStatus revisionStatus)
    {
      Value = revisionStatus;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Revision status
    /// </summary>
    [DataMember]
    public RevisionStatus Value { get; private set; }
    #endregion
    
    #region Overrides
    public override string DisplayString
    {
      // Enum ToString gives the member name, or the number when the value matches no member.
      get { return Value.ToString(); }
    }

    public override int CompareTo(object obj)
    {
      // Compares against another status cell or a boxed RevisionStatus; any other argument gives -1.
      var other = obj as ReportRevisionStatusValue;
      if (other != null)
        return Value.CompareTo(other.Value);
      if (obj is RevisionStatus)
        return Value.CompareTo(obj);
      return -1;
    }
    #endregion
  }
}

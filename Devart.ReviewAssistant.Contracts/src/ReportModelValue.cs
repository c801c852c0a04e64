/*
 * Base for report cells that point to a model entity by identifier and show a description.
 * Ordering uses the description first and then the identifier. The hash code uses only the
 * identifier. Equality comes from the base class, so two cells are equal only when both
 * description and identifier compare equal.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public abstract class ReportModelValue<TModel, TIdentifier> : ReportValue<ReportModelValue<TModel, TIdentifier>>
    where TModel : ModelBase<TModel>, IRowInfoItem, new()
    where TIdentifier : IComparable<TIdentifier>
  {
    #region Constructors
    public ReportModelValue(TIdentifier id, string description)
    {
      Id = id;
      Description = description;
    }
    #endregion
    
    #region Overrides
    public override string DisplayString
    {
      // The display text is the description as given, which may be null.
      get { return Description; }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Identifier
    /// </summary>
    [DataMember]
    public TIdentifier Id { get; private set; }

    /// <summary>
    /// Description
    /// </summary>
    [DataMember]
    public string Description { get; private set; }
    #endregion

    #region Overridden methods
    public override int HashCode
    {
      // Hashing by Id alone stays consistent with equality, because equal cells always share their
      // Id.
      get { return Id.GetHashCode(); }
    }

    public override int CompareTo(ReportModelValue<TModel, TIdentifier> other)
    {
      // A null description counts as empty. For example, ("Ann", id 9) sorts before ("Bob", id 1),
      // and two cells both named "Ann" are then ordered by Id.
      int result = (Description ?? string.Empty).CompareTo(other.Description ?? string.Empty);
      if (result == 0)
        result = Id.CompareTo(other.Id);
      return result;
    }
    #endregion
  }
}

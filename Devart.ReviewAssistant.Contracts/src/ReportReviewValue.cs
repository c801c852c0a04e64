/*
 * Report cell listing the reviews behind a value. It shows their titles joined into one string.
 * Unlike the generic cells, it has no Equals or hash code of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportReviewValue : ReportValue
  {
    #region Constructors
    public ReportReviewValue(List<ReviewDetails> reviewDetails)
    {
      Value = reviewDetails;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Details of used reviews  
    /// </summary>
    [DataMember]
    public List<ReviewDetails> Value { get; private set; }
    #endregion

    #region Overrides
    /// <summary>
    /// Description text 
    /// </summary>
    public override string DisplayString
    {
      get { return ToString();}
    }
    #endregion

    #region Methods
    /// <summary>
    /// Concatenate all details to one string 
    /// </summary>
    public override string ToString()
    {
      // A null or empty list shows as "no reviews".
      if (Value == null || Value.ToArray() == null || Value.ToArray().Length == 0)
        return "no reviews";

      // Titles are joined with a comma and a space; for example, reviews titled "A" and "B" give
      // "A, B".
      return string.Join(", ", Array.ConvertAll(Value.ToArray(), v => v.ReviewTitle));
    }
    
    public override int CompareTo(object obj)
    {
      // Returns -1 for every argument.
      return -1;
    }
    #endregion
  }
}

/*
 * Reports the outcome of a service call as a status, an optional message and a timestamp. IsOk and
 * IsError both derive from Status alone. GetBriefText and ToString turn the result into text for
 * display or logs.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class OperationResult
  {
    #region Fields
    /// <summary>
    /// Shared instance with Ok status, an empty message and DateTime.MinValue as timestamp.
    /// </summary>
    public static readonly OperationResult Ok = new OperationResult(OperationResultStatus.Ok);
    #endregion

    #region Constructors
    /// <summary>
    /// Constructors that omit them use an empty message and DateTime.MinValue.
    /// </summary>
    public OperationResult(OperationResultStatus status)
      : this(status, string.Empty, DateTime.MinValue)
    {
    }

    public OperationResult(OperationResultStatus status, string message)
      : this(status, message, DateTime.MinValue)
    {
    }

    public OperationResult(OperationResultStatus status, DateTime timestamp)
      : this(status, string.Empty, timestamp)
    {
    }

    public OperationResult(OperationResultStatus status, string message, DateTime timestamp)
    {
      Timestamp = timestamp;
      Status = status;
      Message = message;
    }
    #endregion


    #region Properties
    public bool IsOk
    {
      get { return Status == OperationResultStatus.Ok; }
    }

    public bool IsError
    {
      // True for every status other than Ok, so IsError is always the opposite of IsOk.
      get { return Status != OperationResultStatus.Ok; }
    }

    [DataMember]
    public OperationResultStatus Status { get; set; }

    [DataMember]
    public string Message { get; set; }

    [DataMember]
    public DateTime Timestamp { get; set; }
    #endregion


    #region Methods
    public string GetBriefText()
    {
      // Gives "Ok." for success, otherwise the text EnumDescription returns for the status
      // followed by a period.
      return (IsOk ? "Ok" : EnumDescription.GetText(Status)) + ".";
    }

    public override string ToString()
    {
      string text = GetBriefText();
      // A message is appended after a space. For example, Ok with "Saved" gives "Ok. Saved"; with
      // a null or empty message only "Ok." remains.
      if (!string.IsNullOrEmpty(Message))
        text = string.Format("{0} {1}", text, Message);
      return text;
    }
    #endregion
  }
}

/*
 * Wraps an OperationResult in an exception whose message is the result's ToString text. The result
 * stays readable in a public field, so handlers can inspect its status.
 */
using System;


namespace Devart.ReviewAssistant.Contracts
{
  public class OperationResultException : ApplicationException
  {
    #region Fields
    public readonly OperationResult OperationResult;
    #endregion

    #region Constructors
    /// <summary>
    /// A null result throws NullReferenceException while the base message is built.
    /// </summary>
    public OperationResultException(OperationResult result) : base(result.ToString())
    {
      OperationResult = result;
    }

    public OperationResultException(OperationResultStatus status, string message, DateTime timestamp) :
      this(new OperationResult(status, message, timestamp))
    {
    }
    #endregion
  }
}

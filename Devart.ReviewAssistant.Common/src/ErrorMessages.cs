namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// Texts of the models' error messages.
	/// </summary>
	public static class ErrorMessages
	{
		public const string ContextNotSet = "The storage context of the object is not set.";
		public const string ContextMustBeAssigned = "The storage context must be assigned before the related objects are read.";
	}
}

/*
 * Contract for something that supplies all its files as a string array.
 */
namespace Devart.ReviewAssistant.Common
{
	public interface IFileProvider
	{
		string[] GetAllFiles();
	}
}

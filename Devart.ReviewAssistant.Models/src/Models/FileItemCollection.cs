/*
 * Names the list type for FileItem objects, adding no members to ItemCollection.
 */
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	public class FileItemCollection : ItemCollection<FileItem> { }
}

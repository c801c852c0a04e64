/*
 * Item collection of Repository models, adding no members of its own.
 */
namespace Devart.ReviewAssistant.Models
{
	public class RepositoryCollection : ItemCollection<Repository>
	{
		#region Constructors
		public RepositoryCollection()
		{
		}
		#endregion
	}
}

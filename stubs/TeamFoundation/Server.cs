// Stand-in for Microsoft.TeamFoundation.Server: the team project description the picker returns.
namespace Microsoft.TeamFoundation.Server
{
	public class ProjectInfo
	{
		public string Name { get; set; }

		public string Uri { get; set; }
	}
}

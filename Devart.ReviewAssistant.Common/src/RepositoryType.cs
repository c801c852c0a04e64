/*
 * Version control kinds; None is described as "Custom", the others by system name.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum RepositoryType
	{
		[Description("Custom")]
		None,
		[Description("SVN")]
		SVN,
		[Description("Mercurial")]
		Mercurial,
		[Description("TFS")]
		TFS,
		[Description("Git")]
		Git,
		[Description("Perforce")]
		Perforce,
	}
}

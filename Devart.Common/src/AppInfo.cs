/*
 * Declares build-stage and license-kind enums; license members carry display text via Description.
 */
using System.ComponentModel;

namespace Devart.Common
{
	public enum BuildType
	{
		Alpha,
		Beta,
		Release,
		EarlyPreview
	}

	public enum LicenseType
	{
		[Description("Trial")]
		Trial,
		[Description("Free")]
		Free,
		[Description("Professional")]
		Paid,
		MaxValue = Paid,
	}
}

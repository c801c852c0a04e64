/*
 * Contract to verify a license and hold a paid license, with an event for changes.
 */
using System;
using Devart.Common;

namespace Devart.ReviewAssistant.Common
{
	[CLSCompliant(false)]
	public interface ILicenseHelper
	{
		bool Verify(LicenseInfo license);

		LicenseInfo PaidLicense { get; set; }

		event EventHandler PaidLicenseChanged;
	}
}

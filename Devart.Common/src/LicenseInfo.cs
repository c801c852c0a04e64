// Stand-in for the product's licence reader: the key format and its signature check are not part
// of this code, so no key and no licence file ever parses as a valid licence here.
using System;
using System.IO;
using System.Reflection;

namespace Devart.Common
{
	[CLSCompliant(false)]
	public sealed class LicenseInfo
	{
		private LicenseInfo()
		{
		}

		public int DaysBeforeExpired { get; private set; }

		/// <summary>
		/// Returns null: no key is accepted.
		/// </summary>
		public static LicenseInfo Parse(string key, Assembly assembly)
		{
			return null;
		}

		/// <summary>
		/// Throws: no licence file is accepted.
		/// </summary>
		public static LicenseInfo FromFile(string path, Assembly assembly)
		{
			throw new InvalidDataException("The licence file is not valid: " + path);
		}
	}
}

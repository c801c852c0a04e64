/*
 * Reads Visual Studio options properties through the DTE2 automation object and remembers each
 * lookup by category, page and name, so ("A", "B", "C") is stored under Key_A_B_C.
 */
namespace Devart.ReviewAssistant
{
	using System.Collections.Generic;

	using EnvDTE;
	using EnvDTE80;

	public static class VsPropertyProvider
	{
		#region Private Fields

		private static readonly Dictionary<string, Property> propertyCache = new Dictionary<string, Property>();

		#endregion

		#region Public Methods

		public static Property GetProperty(string category, string page, string propertyName)
		{
			string key = GetCacheKey(category, page, propertyName);

			Property prop;
			if (!propertyCache.TryGetValue(key, out prop))
			{
				DTE2 DTE2 = VsDocumentUtils.DTE as DTE2;
				if (DTE2 != null)
				{
					try
					{
						EnvDTE.Properties propertiesOptions = DTE2.Properties[category, page];
						if (propertiesOptions.Count > 0)
						{
							prop = propertiesOptions.Item(propertyName);
						}
					}
					catch { }

					// Failed lookups are cached as null and not retried; only a missing DTE2
					// leaves the key uncached for a later attempt.
					propertyCache.Add(key, prop);
				}
			}

			return prop;
		}

		#endregion

		#region Private Methods

		private static string GetCacheKey(string category, string page, string propertyName)
		{
			return string.Format("Key_{0}_{1}_{2}", category, page, propertyName);
		}

		#endregion
	}
}

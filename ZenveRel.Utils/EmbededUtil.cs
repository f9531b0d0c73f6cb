/*
 * Loads i18n JSON locales that are embedded as manifest resources in the assembly defining
 * I18nAssets, and caches each parsed locale by name. GetRes maps the text between "i18n." and
 * ".json" to the full resource name. GetSpecifiedLocaleString reads that resource, and
 * GetSpecifiedLocale parses it with I18nReader.Read and stores the result in the static cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets;
using System.IO;
using BlazorComponent.I18n;
using System.Text.RegularExpressions;

namespace ZenveRel.Utils
{
	public class EmbededUtil
	{
		public static Assembly assembly = typeof(I18nAssets).GetTypeInfo().Assembly;

		public static Dictionary<string, string> GetRes()
		{
			// A resource named "X.i18n.en-US.json" gets the key "en-US". ToDictionary throws if
			// two resources produce the same key.
			return assembly
						 .GetManifestResourceNames()
						 .Select(s => Regex.Match(s, @"^.*i18n\.(.+)\.json"))
						 .Where(s => s.Success)
						 .ToDictionary(s => s.Groups[1].Value, s => s.Value);
		}

		private static readonly Dictionary<string, Dictionary<string, string>> s_localeCaches = new();

		public static Dictionary<string, string> GetSpecifiedLocale(string name)
		{
			if (s_localeCaches.TryGetValue(name, out var cached))
			{
				return cached;
			}
			var text = GetSpecifiedLocaleString(name);
			// Empty or missing text returns null and is not cached, so the next call tries again.
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			var locale = I18nReader.Read(text, null);
			s_localeCaches.Add(name, locale);
			return locale;
		}

		public static string GetSpecifiedLocaleString(string name)
		{
			var embedRes = GetRes();
			// A name that is already cached returns "" here.
			if (s_localeCaches.TryGetValue(name, out var _))
			{
				return string.Empty;
			}

			// A name with no matching resource throws a KeyNotFoundException.
			var resourcePath = embedRes[name];
			using var stream = assembly.GetManifestResourceStream(resourcePath);
			if (stream is null)
			{
				return null;
			}

			using var read = new StreamReader(stream);
			return read.ReadToEnd();
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Global
{
	/// <summary>
	/// Настройки из ResourceHandlerFast.ini рядом с exe: [секция], ключ = значение, ; комментарий.
	/// </summary>
	public sealed class GlobalSettings
	{
		public static readonly GlobalSettings Settings = new GlobalSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourceHandlerFast.ini"));

		private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private GlobalSettings(string path)
		{
			var section = string.Empty;
			foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				var text = line.Trim();
				if (text.StartsWith("[") && text.EndsWith("]"))
					section = text.Substring(1, text.Length - 2);
				else if (!text.StartsWith(";") && text.Contains("="))
					_values[section + "/" + text.Substring(0, text.IndexOf('=')).Trim()] = text.Substring(text.IndexOf('=') + 1).Trim();
			}
		}

		/// <summary>
		/// Значение key (или alternateKey) из секции; нет его - defaultValue, а при required - исключение.
		/// </summary>
		public T ReadSetting<T>(string section, string key, string alternateKey, T defaultValue, bool required)
		{
			if (_values.TryGetValue(section + "/" + key, out var value) || _values.TryGetValue(section + "/" + alternateKey, out value))
				return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
			if (required)
				throw new KeyNotFoundException(section + "/" + key);
			return defaultValue;
		}
	}
}

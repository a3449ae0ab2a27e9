using System.IO;

namespace Global.FileSystem
{
	public class FileHelper
	{
		/// <summary>
		/// Путь нового файла в directory: имя из path без forbidden, не длиннее maxNameLength.
		/// </summary>
		public string CreatePath(string path, string directory, string forbidden, int maxNameLength)
		{
			var name = Path.GetFileName(path).Replace(forbidden, string.Empty);
			var extension = Path.GetExtension(name);
			if (name.Length > maxNameLength)
				name = name.Substring(0, maxNameLength - extension.Length) + extension;
			Directory.CreateDirectory(directory);
			return Path.Combine(directory, name);
		}
	}
}

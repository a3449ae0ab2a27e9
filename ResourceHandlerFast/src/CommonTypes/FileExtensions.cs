using System;
using System.Collections.Generic;

namespace CommonTypes
{
	/// <summary>
	/// Расширения файлов по MIME-типу: тип -> (подтип, расширение).
	/// </summary>
	public static class FileExtensions
	{
		public static readonly Dictionary<string, List<Tuple<string, string>>> Extensions = new Dictionary<string, List<Tuple<string, string>>>
		{
			["text"] = new List<Tuple<string, string>> { Tuple.Create("html", ".html"), Tuple.Create("plain", ".txt"), Tuple.Create("css", ".css"), Tuple.Create("csv", ".csv"), Tuple.Create("xml", ".xml") },
			["application"] = new List<Tuple<string, string>> { Tuple.Create("json", ".json"), Tuple.Create("pdf", ".pdf"), Tuple.Create("zip", ".zip"), Tuple.Create("javascript", ".js"), Tuple.Create("xml", ".xml"), Tuple.Create("octet-stream", ".bin") },
			["image"] = new List<Tuple<string, string>> { Tuple.Create("png", ".png"), Tuple.Create("jpeg", ".jpg"), Tuple.Create("gif", ".gif"), Tuple.Create("webp", ".webp"), Tuple.Create("svg+xml", ".svg") },
		};
	}
}

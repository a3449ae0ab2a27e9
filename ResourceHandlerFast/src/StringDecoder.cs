using System;
using System.IO;

/// <summary>
/// Таблица строк обфускатора: id -> строка.
/// </summary>
internal static class StringDecoder
{
	public static string GetString(int id)
	{
		switch (id)
		{
			case 1043645524: return ": ";
			case 1043645530: return Path.DirectorySeparatorChar.ToString();
			case 1043645538: return "*";
			case 1043645546: return "?";
			case 1043645554: return "\"";
			case 1043645562: return "<";
			case 1043645570: return "|";
			case 1043645578: return "content-disposition";
			case 1043645600: return "(?<=filename=)(\"[^\"\\r\\n]*\"|[^;\\r\\n]*)";
			case 1043645708: return "content-type";
			case 1043645723: return @"(?<=content-type:\s+)(\S+)";
			case 1043645788: return ".tmp";
			case 1043645804: return "https://";
			case 1043645812: return "//";
			case 1043645817: return "&amp;";
			case 1043645837: return "&";
			case 1043645845: return "&#39;";
			case 1043645862: return "'";
			case 1043645870: return "&gt;";
			case 1043645875: return "&quot;";
			case 1043645894: return "&lt;";
			case 1043646502: return @"--(?<boundary>[^\r\n]+)";
			case 1043646532: return "name=\"(?<name>[^\"]*)\"";
			case 1043646551: return "HttpLog";
			case 1043646557: return "HttpLog";
			case 1043646575: return "";
			case 1043646579: return "; ";
			case 1043646685: return ":";
			case 1043647018: return "net.pipe://localhost/ResourceHandlerFast/{0}/{1}";
			case 1043647079: return "HttpExecutorWorker";
			case 1043647100: return "/";
			case 1043647385: return @"(http|https)://((\w)+[%-_\.]?)*(\w|[#&\+\-=\?\@\^_|~])*[^.,]*";
			case 1043647420: return @"^[a-zA-Z][a-zA-Z0-9+.-]*://";
			case 1043647454: return @"filename=(.*?)(?=;|$)";
			case 1043647476: return @"filename\*=(.+)";
			case 1043647925: return "Ошибка при загрузке ресурса";
			case 1043648002: return ">";
			case 1043648210: return "\t";
			case 1043648218: return "\n";
			case 1043648226: return "\r\n\r\n";
			case 1043648471: return "HttpExecutor";
			case 1043648485: return "ChilkatLog";
			case 1043648488: return "ChilkatLog";
			default: throw new ArgumentOutOfRangeException(nameof(id));
		}
	}
}

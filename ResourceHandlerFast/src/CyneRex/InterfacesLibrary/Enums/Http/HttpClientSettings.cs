namespace CyneRex.InterfacesLibrary.Enums.Http
{
	/// <summary>
	/// HTTP-клиент, которым воркер выполняет запрос.
	/// </summary>
	public enum HttpClientSettings
	{
		ChilkatHttpClient,
		ZennoHttpClient,
	}
}

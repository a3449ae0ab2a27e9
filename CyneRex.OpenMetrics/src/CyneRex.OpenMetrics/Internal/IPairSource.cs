/// <summary>
/// Returns one pair of strings per call, as an unnamed tuple.
/// </summary>
internal interface IPairSource
{
    (string, string) GetPair();
}

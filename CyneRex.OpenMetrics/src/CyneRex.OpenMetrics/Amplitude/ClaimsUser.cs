internal sealed class ClaimsUser
{
    private readonly string? _id;
    private readonly string? _username;

    public ClaimsUser(string? id, string? username)
    {
        _id = id;
        _username = username;
    }
}

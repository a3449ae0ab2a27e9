internal sealed class UserIdentity2
{
    private readonly string? _id;
    private readonly string? _username;

    public UserIdentity2(string? id, string? username)
    {
        _id = id;
        _username = username;
    }
}

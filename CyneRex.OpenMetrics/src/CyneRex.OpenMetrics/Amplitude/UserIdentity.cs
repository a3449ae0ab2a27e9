/// <summary>
/// Key type that adds a user id and a device id to KeyBase. Two instances are equal only when the
/// base comparison and both ids match, with ids compared by string value. The hash mixes the same
/// three parts.
/// </summary>
internal sealed class UserIdentity : KeyBase
{
    private string _userId;
    private string _deviceId;

    public string GetUserId() => this._userId;

    public void SetUserId(string userId) => this._userId = userId;

    public string GetDeviceId() => this._deviceId;

    public void SetDeviceId(string deviceId) => this._deviceId = deviceId;

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
            return true;

        var other = obj as UserIdentity;
        if (other == null)
            return false;

        return base.Equals(other) && GetUserId() == other.GetUserId() && GetDeviceId() == other.GetDeviceId();
    }

    public override int GetHashCode()
    {
        return HashHelper.HashArray(new object[] { base.GetHashCode(), GetUserId(), GetDeviceId() });
    }
}

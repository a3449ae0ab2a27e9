internal static class HashHelper
{
    public static int HashArray(object?[] values)
    {
        unchecked
        {
            int hash = 17;
            foreach (var value in values)
                hash = hash * 31 + (value?.GetHashCode() ?? 0);
            return hash;
        }
    }
}

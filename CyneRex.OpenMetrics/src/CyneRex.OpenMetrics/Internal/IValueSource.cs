internal interface IValueSource<T0> : IStateNode, IRefreshable
{
    new T0 ReadValue();
}

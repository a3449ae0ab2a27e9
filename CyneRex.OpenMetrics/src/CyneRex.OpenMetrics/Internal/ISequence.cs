internal interface ISequence<T0> : IStateHolder
{
    IValueSource<T0> GetEnumerator();
}

internal interface IStateNode
{
    bool IsActive();

    object ReadValue();

    void Reset();
}

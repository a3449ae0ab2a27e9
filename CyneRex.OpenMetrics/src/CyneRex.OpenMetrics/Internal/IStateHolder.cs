internal interface IStateHolder
{
    IStateNode GetState();
}

/// <summary>
/// Declares one parameterless Notify call; implementers decide what notifying means.
/// </summary>
internal interface INotifier
{
    void Notify();
}

/// <summary>
/// Lets callers check readiness, read state as untyped object, and release.
/// </summary>
internal interface IResource
{
    bool IsReady();
    object GetState();
    void Release();
}

/// <summary>
/// Builds IResource instances through a single parameterless creation method.
/// </summary>
internal interface IResourceFactory
{
    IResource CreateResource();
}

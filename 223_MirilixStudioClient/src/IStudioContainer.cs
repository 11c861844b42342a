namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The container that StudioContainer.Instance hands out: the client's own services
    /// (IStudioContainerInternal) and the host program's side (IStudioContainerExternal).
    /// </summary>
    public interface IStudioContainer : IStudioContainerInternal, IStudioContainerExternal
    {
    }
}

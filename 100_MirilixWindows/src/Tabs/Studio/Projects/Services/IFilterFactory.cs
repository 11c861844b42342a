namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    /// <summary>
    /// Describes a contract for a class capable of producing a Filter <see cref="System.String"/>.
    /// </summary>
    public interface IFilterFactory
    {
        /// <summary>
        /// Produces a <see cref="System.String"/> filter
        /// </summary>
        string GetFilter();
    }
}

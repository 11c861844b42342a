namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    /// <summary>
    /// Describes a contract for a mutable <see cref="IFilterBuilder"/> capable of producing <see cref="IFilterFactory"/> instances.
    /// </summary>
    public interface IFilterBuilder : IFilterFactory
    {
        /// <summary>
        /// Any side effect necessary to ensure the recipe holds the provided file extension.
        /// </summary>
        /// <param name="filter"></param>
        void AddFilter(string filter);

        /// <summary>
        /// Any side effect necessary to ensure the recipe holds the provided category.
        /// </summary>
        void AddCategory(string name, string type);
    }
}

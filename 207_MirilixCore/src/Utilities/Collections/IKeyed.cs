namespace Mirilix.Core.Utilities.Collections
{
    public interface IKeyed
    {
        /// <summary>
        /// Used as unique lookup on collection properties
        /// </summary>
        string Key { get; }
    }
}

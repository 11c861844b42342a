namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// Provides objects that must implement to represent a Line Style.
    /// </summary>
    public interface ILineStyle
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Gets the LineStyleValue.
        /// </summary>
        /// <value>The analytics line style value.</value>
        string AnalyticsLineStyleString { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is advanced.
        /// </summary>
        /// <value><c>true</c> if this instance is advanced; otherwise, <c>false</c>.</value>
        bool IsAdvanced { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is built in.
        /// </summary>
        /// <value><c>true</c> if this instance is built in; otherwise, <c>false</c>.</value>
        bool IsBuiltIn { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is cloud.
        /// </summary>
        /// <value><c>true</c> if this instance is cloud; otherwise, <c>false</c>.</value>
        bool IsCloud { get; }
    }
}

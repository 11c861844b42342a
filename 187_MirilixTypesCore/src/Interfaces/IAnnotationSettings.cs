using System.ComponentModel;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IAnnotationSettings
    /// </summary>
    /// <seealso cref="INotifyPropertyChanged" />
    public interface IAnnotationSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets a value indicating whether [dynamic default].
        /// </summary>
        /// <value><c>true</c> if [dynamic default]; otherwise, <c>false</c>.</value>
        bool DynamicDefault { get; set; }
    }
}

using System.ComponentModel;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Shared formatting context. Because it raises PropertyChanged, views refresh when
    /// CurrentFormatter is replaced.
    /// </summary>
    public interface IMeasurementContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the formatter that measurement classes use to format the value they create. This can be used to override
        /// the current unit setting if a tool wants to display things a certain way.
        /// </summary>
        /// <value>The formatter</value>
        IMeasurementFormatter CurrentFormatter { get; set; }
    }
}

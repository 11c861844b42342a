using System;
using System.ComponentModel;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a discipline item view model.
    /// </summary>
    public interface IDisciplineItemViewModel : IViewModel, INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Occurs when the <see cref="IsSelected"/> property changes.
        /// </summary>
        event EventHandler IsSelectedChanged;

        #endregion

        #region Interface

        /// <summary>
        /// Gets the name of the discipline.
        /// </summary>
        string Name
        {
            // Name is read-only; only selection can be changed through this interface.
            get;
        }

        /// <summary>
        /// Gets the discipline value.
        /// </summary>
        int Discipline
        {
            // Number that identifies the discipline; drawing items use the same integer type to
            // refer to it.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        bool IsSelected
        {
            get;
            // Implementers raise IsSelectedChanged as well as PropertyChanged when this value
            // changes.
            set;
        }

        #endregion
    }
}

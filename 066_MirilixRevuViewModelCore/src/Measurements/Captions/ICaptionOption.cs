using Mirilix.Types.Core.Enums;
using System;

namespace Mirilix.Revu.ViewModel.Core.Measurements.Captions
{
    /// <summary>
    /// One selectable measurement caption; equality and disposal are part of the contract so
    /// options can be compared and released.
    /// </summary>
    public interface ICaptionOption : System.ComponentModel.INotifyPropertyChanged, IEquatable<ICaptionOption>, IDisposable
    {
        /// <summary>
        /// <see href="MeasurementOptions.Key"/>
        /// </summary>
        MeasurementTypesEnu Key { get; }

        /// <summary>
        /// <see href="MeasurementOptions.Title"/>
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Limit the number of selected Items to <see href="CaptionViewModel.MaximumSelectedItems"/>
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// If selecting is enabled.
        /// </summary>
        bool Enabled { get; }
    }
}

using System.ComponentModel;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// This context holds one formatter per measurement kind. A null formatter falls back to the
    /// default measurement formatter, and the PropertyChanged event lets a dialog reformat its
    /// values when a formatter is swapped.
    /// </summary>
    public interface ISelectedMeasurementsContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the formatter used for all length measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The length formatter.</value>
        IMeasurementFormatter LengthFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all area measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The area formatter.</value>
        IMeasurementFormatter AreaFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all polylength measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The polylength formatter.</value>
        IMeasurementFormatter PolylengthFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all perimeter measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The perimeter formatter.</value>
        IMeasurementFormatter PerimeterFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all diameter measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The diameter formatter.</value>
        IMeasurementFormatter DiameterFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all angle measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The angle formatter.</value>
        IMeasurementFormatter AngleFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all Radius measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The Radius formatter.</value>
        IMeasurementFormatter RadiusFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all Volume measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The Volume formatter.</value>
        IMeasurementFormatter VolumeFormatter { get; set; }

        /// <summary>
        /// Gets or sets the formatter used for all Count measurements in the dialog. If set to null the default measurement formatter
        /// will be used.
        /// </summary>
        /// <value>The Count formatter.</value>
        IMeasurementFormatter CountFormatter { get; set; }
    }
}

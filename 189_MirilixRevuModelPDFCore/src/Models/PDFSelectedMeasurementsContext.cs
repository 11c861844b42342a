using System.ComponentModel;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
	/// <summary>
	/// Class to hold measurement contexts for currently selected annot(s) for MCP.
	/// This really has no idea what selected, or it's annots are, all it contains are
	/// Measurment Contexts for each type of known measurement we may be interested in...
	/// </summary>
	public class PDFSelectedMeasurementsContext : WeakPropertyChangedNotifier, ISelectedMeasurementsContext, INotifyPropertyChanged
	{
		#region Fields

		//field to hold measurement for Length measurements
		private Measure _lengthMeasure;

		//field to hold measurement for Area measurements
		private Measure _areaMeasure;

		//field to hold measurement for PolyLength measurements
		private Measure _polylengthMeasure;

		//field to hold measurement for Perimeter measurements
		private Measure _perimeterMeasure;

		//field to hold measurement for Diameter measurements
		private Measure _diameterMeasure;

		//field to hold measurement for Angle measurements
		private Measure _angleMeasure;

		//field to hold measurement for Radius measurements
		private Measure _radiusMeasure;

		//field to hold measurement for Volume measurements
		private Measure _volumeMeasure;

		//field to hold measurement for Count measurements
		private Measure _countMeasure;

		#endregion

		#region IMeasurementContext Members

		/// <summary>
		/// Measure object to use for Length measurements.
		/// Access via each annot's UtilityContext, if not in every type of utility.
		/// </summary>
		public Measure LengthMeasure
		{
			get
			{
				return _lengthMeasure;
			}

			set
			{
				// Each Measure setter compares by reference and raises only the matching Formatter
				// name, so the notified name and the property set always differ.
				if (!ReferenceEquals(_lengthMeasure, value))
				{
					_lengthMeasure = value;
					// Only "LengthFormatter" is raised; a binding on LengthMeasure gets no change
					// event from this setter.
					RaisePropertyChanged("LengthFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Length measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter LengthFormatter
		{
			get
			{
				return LengthMeasure;
			}

			set
			{
				// Each Formatter setter uses "as Measure", so a formatter of any other type stores
				// null and raises the change for that slot.
				LengthMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Area measurements
		/// </summary>
		public Measure AreaMeasure
		{
			get
			{
				return _areaMeasure;
			}

			set
			{
				// Same pattern as LengthMeasure: a reference check, then the Formatter name is
				// raised.
				if (!ReferenceEquals(_areaMeasure, value))
				{
					_areaMeasure = value;
					RaisePropertyChanged("AreaFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Area measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter AreaFormatter
		{
			get
			{
				return AreaMeasure;
			}

			set
			{
				AreaMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for PolyLength measurements
		/// </summary>
		public Measure PolylengthMeasure
		{
			get
			{
				return _polylengthMeasure;
			}

			set
			{
				// Renaming either property of a pair means updating the string passed to
				// RaisePropertyChanged, which the compiler does not check.
				if (!ReferenceEquals(_polylengthMeasure, value))
				{
					_polylengthMeasure = value;
					RaisePropertyChanged("PolylengthFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for PolyLength measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter PolylengthFormatter
		{
			get
			{
				return PolylengthMeasure;
			}

			set
			{
				PolylengthMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Perimeter measurements
		/// </summary>
		public Measure PerimeterMeasure
		{
			get
			{
				return _perimeterMeasure;
			}

			set
			{
				if (!ReferenceEquals(_perimeterMeasure, value))
				{
					_perimeterMeasure = value;
					RaisePropertyChanged("PerimeterFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Perimeter measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter PerimeterFormatter
		{
			get
			{
				return PerimeterMeasure;
			}

			set
			{
				PerimeterMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Diameter measurements
		/// </summary>
		public Measure DiameterMeasure
		{
			get
			{
				return _diameterMeasure;
			}

			set
			{
				if (!ReferenceEquals(_diameterMeasure, value))
				{
					_diameterMeasure = value;
					RaisePropertyChanged("DiameterFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Diameter measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter DiameterFormatter
		{
			get
			{
				return DiameterMeasure;
			}

			set
			{
				DiameterMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Angle measurements
		/// </summary>
		public Measure AngleMeasure
		{
			get
			{
				return _angleMeasure;
			}

			set
			{
				// The angle slot follows the same rule; the nine slots are independent, and
				// setting one never touches another.
				if (!ReferenceEquals(_angleMeasure, value))
				{
					_angleMeasure = value;
					RaisePropertyChanged("AngleFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Angle measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter AngleFormatter
		{
			get
			{
				return AngleMeasure;
			}

			set
			{
				AngleMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Radius measurements
		/// </summary>
		public Measure RadiusMeasure
		{
			get
			{
				return _radiusMeasure;
			}

			set
			{
				if (!ReferenceEquals(_radiusMeasure, value))
				{
					_radiusMeasure = value;
					RaisePropertyChanged("RadiusFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Radius measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter RadiusFormatter
		{
			get
			{
				return RadiusMeasure;
			}

			set
			{
				RadiusMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Volume measurements
		/// </summary>
		public Measure VolumeMeasure
		{
			get
			{
				return _volumeMeasure;
			}

			set
			{
				if (!ReferenceEquals(_volumeMeasure, value))
				{
					_volumeMeasure = value;
					RaisePropertyChanged("VolumeFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Volume measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter VolumeFormatter
		{
			get
			{
				return VolumeMeasure;
			}

			set
			{
				VolumeMeasure = value as Measure;
			}
		}

		/// <summary>
		/// Measure object to use for Count measurements
		/// </summary>
		public Measure CountMeasure
		{
			get
			{
				return _countMeasure;
			}

			set
			{
				// With all slots starting null, every Formatter getter returns null until its
				// Measure is assigned.
				if (!ReferenceEquals(_countMeasure, value))
				{
					_countMeasure = value;
					RaisePropertyChanged("CountFormatter");
				}
			}
		}

		/// <summary>
		/// Measure object to use for Count measurements, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter CountFormatter
		{
			get
			{
				return CountMeasure;
			}

			set
			{
				CountMeasure = value as Measure;
			}
		}

		#endregion
	}
}

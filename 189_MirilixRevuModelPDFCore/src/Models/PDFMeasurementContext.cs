using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
	/// <summary>
	/// Class to hold measurement context for MCP
	/// </summary>
	public class PDFMeasurementContext : WeakPropertyChangedNotifier, IMeasurementContext, INotifyPropertyChanged
	{
		#region Fields

		//field to hold current measure
		private Measure _currentMeasure;

		#endregion

		/// <summary>
		/// Construct a PDFMeasurementContext
		/// </summary>
		/// <param name="pMeasure">Measure to initialize with</param>
		public PDFMeasurementContext(Measure pMeasure)
		{
			// No null check is made; a null Measure is allowed and makes CanConvertMeasurement on
			// PDFMeasurementUtility report false.
			_currentMeasure = pMeasure;
		}

		/// <summary>
		/// Event raised when the underlying measurement context changes.
		/// </summary>
		public event EventHandler ContextChanged;

		#region IMeasurementContext Members

		/// <summary>
		/// Current Measure object
		/// This is unique to the Measurement Context
		/// </summary>
		public Measure CurrentMeasure
		{
			get
			{
				return _currentMeasure;
			}
			set
			{
				// Reference comparison, so assigning an equal but distinct Measure still counts as
				// a change and raises the notification.
				if(!ReferenceEquals(_currentMeasure, value))
				{
					_currentMeasure = value;
					// Both "CurrentMeasure" and "CurrentFormatter" are raised, so listeners
					// bound to either property are told of the change.
					RaisePropertyChanged("CurrentMeasure");
					RaisePropertyChanged("CurrentFormatter");
				}
			}
		}

		/// <summary>
		/// Current Measure object, expressed as an IMeasurementFormatter.
		/// </summary>
		/// <remarks>This value is not intended to be exposed via MCP</remarks>
		public IMeasurementFormatter CurrentFormatter
		{
			get
			{
				return CurrentMeasure;
			}

			set
			{
				// The "as" cast turns any formatter that is not a Measure into null, clearing the
				// current measure rather than throwing.
				CurrentMeasure = value as Measure;
			}
		}

		#endregion
	}
}

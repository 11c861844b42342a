/*
 * Adds nestable, per-property suspension of change notifications on top of
 * PropertyChangedNotifier. SuspendPropertyChanged and ResumePropertyChanged keep a counter per
 * property name in _suspendedState. The overridden NotifyPropertyChanged stays silent while its
 * property, or the shared null key, has a counter. Suspends and resumes must be paired per name,
 * and ResumeAndNotifyPropertyChanged sends the held-back notification once the outermost
 * suspension ends.
 */
using System;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public class BasePDFModel : PropertyChangedNotifier, IBaseModel
    {
        #region Private Constants

        /// <summary>
        /// Key used when no property name is given; a suspension under this key silences
        /// notifications for every property, as checked in NotifyPropertyChanged.
        /// </summary>
        private const string NULL_CONST_STRING = "*NULL*";

        private readonly Dictionary<string, int> _suspendedState = new Dictionary<string, int>();

        #endregion

        #region Protected Variables

        protected readonly int _internalBaseID;

        #endregion

        #region Constructors

        public BasePDFModel()
			: base()
        {
            _internalBaseID = -UniqueID.Get();
        }

        #endregion

        #region Suspend and Resume - Public Functions

		public bool SuspendPropertyChanged([CallerMemberName] string pPropertyName = null)
		{
		    if (pPropertyName == null)
		    {
		        pPropertyName = NULL_CONST_STRING;
		    }

		    if (!this._suspendedState.ContainsKey(pPropertyName))
			{
				this._suspendedState.Add(pPropertyName, 0);
			}

			// A new key starts at 0, so the first suspend returns true with the count at 1, and a
			// second returns false with the count at 2.
			int counter = ++this._suspendedState[pPropertyName];
			return counter == 1;
		}

		public virtual void Dispose()
		{
			
		}

		public bool ResumePropertyChangedCheck([CallerMemberName] string pPropertyName = null)
		{

		    if (pPropertyName == null)
		    {
		        pPropertyName = NULL_CONST_STRING;
		    }

		    if (this._suspendedState.ContainsKey(pPropertyName))
			{
				var counter = this._suspendedState[pPropertyName];
				// Unlike ResumePropertyChanged, a count of 1 is left in place, so this reports
				// whether the next resume would be the outermost one without ending the
				// suspension.
				if (counter > 1)
				{
					this._suspendedState[pPropertyName] = counter - 1;
				}
				return (counter == 1);
			}
			throw new InvalidOperationException("ResumePropertyChanged called without SuspendPropertyChange!");
		}

		public bool ResumePropertyChanged([CallerMemberName] string pPropertyName = null)
		{
		    if (pPropertyName == null)
		    {
		        pPropertyName = NULL_CONST_STRING;
		    }

		    if (_suspendedState.ContainsKey(pPropertyName))
			{
                var counter = _suspendedState[pPropertyName];
				if (counter == 1)
				{
					this._suspendedState.Remove(pPropertyName);
				}
				else if (counter > 1)
				{
					this._suspendedState[pPropertyName] = counter - 1;
				}
				return (counter == 1);
			}
			// Thrown when the name was never suspended, or when its suspension has already been
			// fully resumed and removed.
			throw new InvalidOperationException("ResumePropertyChanged called without SuspendPropertyChange!");
		}

		#endregion

		public override void NotifyPropertyChanged([CallerMemberName] string pPropertyName = null)
		{
			string propertyName = (pPropertyName ?? NULL_CONST_STRING);

			if (!this._suspendedState.ContainsKey(propertyName) && !this._suspendedState.ContainsKey(NULL_CONST_STRING))
			{
				// The original, possibly null, name is forwarded rather than the substituted key.
				base.NotifyPropertyChanged(pPropertyName);
			}
		}

        public bool ResumeAndNotifyPropertyChanged([CallerMemberName] string pPropertyName = null)
		{
			if (this.ResumePropertyChanged(pPropertyName))
			{
				this.NotifyPropertyChanged(pPropertyName);
				return true;
			}
			return false;
		}
    }

}

/*
 * Accumulate one value across a selection of several annotations. The first RegisterValue stores
 * the value, and any later differing value clears it for good, leaving HasValue false while IsSet
 * stays true. PainterObject does this for reference types using Equals, and PainterProperty does
 * it for value types using a comparison that handles float specially.
 */
using System;

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
	internal struct PainterObject<T> where T : class
	{
		public bool IsSet { get; private set; }
		public bool HasValue { get { return _value != null; } }
		public T Value 
		{
			get
			{
				if (_value == null)
					throw new InvalidOperationException("Nullable object must have a value.");
				return _value;
			}
		}

		private T _value;

		/// <summary>
		/// False once a value has been seen and then cleared, so callers can skip reading further.
		/// </summary>
		public bool CanRegisterValue
		{
			get { return !IsSet || HasValue; }
		}

		public void RegisterValue(T valueToRegister)
		{
			if (!IsSet)
			{
				_value = valueToRegister;
				IsSet = true;
			}
			else
			{
				// Registering null after a stored value also clears it whenever Equals(null)
				// returns false, as object's default Equals does.
				if (_value != null && !_value.Equals(valueToRegister))
					_value = null;
			}
		}
	}


	internal struct PainterProperty<T> where T : struct
	{
		public bool IsSet { get; private set; }
		public bool HasValue { get { return _value.HasValue; } }
		public T Value 
		{
			get
			{
				if (!_value.HasValue)
					throw new InvalidOperationException("Nullable object must have a value.");
				return _value.Value;
			}
		}

		private T? _value;

		public bool CanRegisterValue
		{
			get { return !IsSet || HasValue; }
		}

		public void RegisterValue(T? valueToRegister)
        {
            if (!IsSet)
            {
                _value = valueToRegister;
                IsSet = true;
            }
            else
            {
                if (_value.HasValue)
                {
                    // A later null or a different value clears the stored one, e.g. registering
                    // 12, 12, then 14 ends with no value.
                    if (!valueToRegister.HasValue || !ValuesAreEqual(valueToRegister.Value, _value.Value))
                        _value = null;
                }
            }
        }

		/// <summary>
		/// Overrides any earlier registrations and marks the property as set.
		/// </summary>
		public void ForceValue(T? value)
		{
			IsSet = true;
			_value = value;
		}

		/// <summary>
		/// Floats are compared with BBMath.Equals rather than ==. The casts through object are
		/// needed to turn a generic T into a float.
		/// </summary>
		private bool ValuesAreEqual(T a, T b)
		{
			if (typeof(T) == typeof(float))
			{
				float fa = (float)(object)a;
				float fb = (float)(object)b;
				return Core.Graphics.BBMath.Equals(fa, fb);
			}
			else
			{
				return a.Equals(b);
			}
		}
	}

}

/*
 * Finds a sensor that reports an orientation field and reads that field on demand. Initialize must
 * run first: it lists the sensors of one category through the COM sensor manager and keeps the
 * first one that supports the orientation key, or null. Each read of Orientation fetches a new
 * data report, turns the value into an integer and maps it to a DeviceOrientation. The result is
 * Orientation_Unknown when no sensor was kept or when the value is not recognized.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.SensorAPI
{
	/// <summary>
	/// Reads the device orientation from the first sensor that reports it.
	/// </summary>
	public class OrientationSensor
	{
		private ISensor m_Sensor;

		[DebuggerStepThrough]
		public void Initialize()
		{
			// Any exception here, including a failed HRESULT, leaves m_Sensor null, so Orientation
			// reports Unknown.
			try
			{
				ISensorManager sensorManager = new SensorManagerClass() as ISensorManager;
				ISensorCollection sensors;
				Marshal.ThrowExceptionForHR(sensorManager.GetSensorsByCategory(SensorGuids.SensorManagerGuid, out sensors));

				ulong count;
				sensors.GetCount(out count);
				if (count > 0)
				{
					for (ulong i = 0; i < count; i++)
					{
						ISensor sensor;
						Marshal.ThrowExceptionForHR(sensors.GetAt(i, out sensor));

						bool supported;
						// Only the first sensor that supports the key is kept, and the sensors
						// after it are not checked.
						sensor.SupportsDataField(SensorPropertyKeys.SensorOrientationKey, out supported);
						if (supported)
						{
							m_Sensor = sensor;
							break;
						}
					}
				}
			}
			catch
			{
				m_Sensor = null;
			}
		}

		public DeviceOrientation Orientation
		{
			get
			{
				if (m_Sensor != null)
				{
					ISensorDataReport report;
					// Failures while reading propagate out of the getter, because nothing here
					// catches them, unlike in Initialize.
					Marshal.ThrowExceptionForHR(m_Sensor.GetData(out report));

					PropVariant value = new PropVariant();
					Marshal.ThrowExceptionForHR(report.GetSensorValue(SensorPropertyKeys.SensorOrientationKey, ref value));

					// Stays -1 when the variant holds neither a float nor an unsigned 4-byte
					// integer, which leads to Unknown.
					int orientation = -1;
					switch ((VarEnum)value.vt)
					{
						case VarEnum.VT_R4:
							orientation = (int)value.fltVal;
							break;
						case VarEnum.VT_UI4:
							orientation = (int)value.ulVal;
							break;
					}
					// Frees the variant's native contents after the number has been copied out.
					value.Clear();

					// Maps raw 0, 1, 2 and 3 to 0, 270, 180 and 90 degrees; for example, a float
					// value of 3.0 truncates to 3 and gives Orientation_90.
					switch (orientation)
					{
						case 0:
							return DeviceOrientation.Orientation_0;
						case 1:
							return DeviceOrientation.Orientation_270;
						case 3:
							return DeviceOrientation.Orientation_90;
						case 2:
							return DeviceOrientation.Orientation_180;
						default:
							return DeviceOrientation.Orientation_Unknown;
					}
				}
				return DeviceOrientation.Orientation_Unknown;
			}
		}
	}
}

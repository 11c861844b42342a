/*
 * Finds a device orientation sensor through the Windows Sensor API COM interfaces and reads its
 * simple device orientation. Initialize must run first. It walks the sensors of the all-sensors
 * category in order and keeps the first one that reports the SIMPLE_DEVICE_ORIENTATION data field
 * in m_oSensor, which is the only state the class holds. IsReady and Orientation both treat a null
 * m_oSensor as having no sensor. IsReady turns COM failures into false, while Orientation lets
 * failed HRESULTs from GetData and GetSensorValue reach its caller as exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.SensorAPI
{
    // http://msdn.microsoft.com/en-us/library/dd371414
    internal class SensorCategories
    {
        public static readonly Guid SENSOR_CATEGORY_ALL         = new Guid("C317C286C46842889975D4C4587C442C");
        public static readonly Guid SENSOR_CATEGORY_LOCATION    = new Guid("BFA794E4F9644FDB90F651056BFE4B44");
        public static readonly Guid SENSOR_CATEGORY_ENVIRONMENTAL = new Guid("323439AA7F66492BBA0C73E9AA0A65D5");
        public static readonly Guid SENSOR_CATEGORY_MOTION      = new Guid("CD09DAF13B2E4C3DB598B5E5FF93FD46");
        public static readonly Guid SENSOR_CATEGORY_ORIENTATION = new Guid("9E6C04B696FE4954B72668682A473F69");
        public static readonly Guid SENSOR_CATEGORY_MECHANICAL  = new Guid("8D131D688EF7465680B5CCCBD93791C5");
        public static readonly Guid SENSOR_CATEGORY_ELECTRICAL  = new Guid("FB73FCD8FC4A483CAC5827B691C6BEFF");
        public static readonly Guid SENSOR_CATEGORY_BIOMETRIC   = new Guid("CA19690FA2C7477DA99E99EC6E2B5648");
        public static readonly Guid SENSOR_CATEGORY_LIGHT       = new Guid("17A665C090634216B2025C7A255E18CE");
        public static readonly Guid SENSOR_CATEGORY_SCANNER     = new Guid("B000E77EF5B5420F815D0270A726F270");
    };

    // http://msdn.microsoft.com/en-us/library/dd320025
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PropertyKey
    {
        /// <summary>
        /// Sequential layout with this field order gives the native PROPERTYKEY shape: the format
        /// GUID followed by a 32-bit property id.
        /// </summary>
        public Guid fmtid;
        public int pid;

        public PropertyKey(Guid guid, int id)
        {
            fmtid = guid;
            pid = id;
        }
    }

    // http://msdn.microsoft.com/en-us/library/dd318252VS.85.aspx
    internal class OrientationSensorPropertyKeys
    {
        /// <summary>
        /// All five keys share one format GUID and differ only in the property id, so the pair is
        /// what identifies the data field.
        /// </summary>
        public static readonly PropertyKey SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 18);
        public static readonly PropertyKey SENSOR_DATA_TYPE_QUADRANT_ANGLE_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 15);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_X_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 2);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Y_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 3);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Z_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 4);
    }

    public class OrientationSensor
    {
        /// <summary>
        /// Stays null until Initialize picks a sensor; every member below reads null as "no
        /// sensor".
        /// </summary>
        private ISensor m_oSensor;

        public OrientationSensor() {}

        /// <summary>
        /// Can be called again to re-run the scan. When no sensor matches and nothing throws,
        /// m_oSensor keeps whatever an earlier call stored. Any exception resets it to null.
        /// </summary>
        public void Initialize()
        {
            try
            {
                ISensorManager oManager = new SensorManager() as ISensorManager;

                ISensorCollection oSensors;
                ulong ulCount;
                // The category is copied into a local because GetSensorsByCategory takes it by
                // ref, and a static readonly field cannot be passed by ref here.
                Guid eGuid = SensorCategories.SENSOR_CATEGORY_ALL;
                
                Marshal.ThrowExceptionForHR(oManager.GetSensorsByCategory(ref eGuid, out oSensors));
                oSensors.GetCount(out ulCount);

                if (ulCount > 0)
                {
                    for (ulong i = 0; i < ulCount; ++i)
                    {
                        ISensor sensor;
                        Marshal.ThrowExceptionForHR(oSensors.GetAt(i, out sensor));
                        Boolean oSupports;
                        // Only the returned flag decides the choice. The first sensor that reports
                        // true is kept and the loop stops, so later matching sensors are never
                        // considered.
                        sensor.SupportsDataField(
                            OrientationSensorPropertyKeys.SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION,
                            out oSupports);
                        if(oSupports)
                        {
                            m_oSensor = sensor;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Okay, no sensor
                m_oSensor = null;
            }
        }

        /// <summary>
        /// True only when a sensor was picked and it currently reports SENSOR_STATE_READY.
        /// </summary>
        public Boolean IsReady
        {
            get
            {
                // Did we setup a sensor?
                if (m_oSensor != null)
                {
                    try
                    {
                        SensorState eState;
                        // A failed HRESULT from GetState becomes an exception that the empty catch
                        // turns into false, the same result as any state other than READY.
                        Marshal.ThrowExceptionForHR(m_oSensor.GetState(out eState));
                        if (eState == SensorState.SENSOR_STATE_READY)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                return false;
            }
        }

        public DeviceOrientation Orientation
        {
            get
            {
                // Did we setup a sensor?
                if (m_oSensor != null)
                {
                    // Get the sensor report
                    ISensorDataReport oReport;
                    // Nothing in this getter catches, so a failed report request throws to the
                    // caller instead of returning Unknown.
                    Marshal.ThrowExceptionForHR(m_oSensor.GetData(out oReport));

                    // Get the value from the system
                    PropVariant oVariant = new PropVariant();
                    Marshal.ThrowExceptionForHR(oReport.GetSensorValue(OrientationSensorPropertyKeys.SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION, ref oVariant));

                    // Read the value
                    Int32 iOrientation = -1;
                    // The value is accepted only as a 4-byte float, truncated toward zero, or as a
                    // 4-byte unsigned integer. Any other variant type leaves iOrientation at -1,
                    // which falls through to Unknown.
                    switch ((VarEnum)oVariant.vt)
                    {
                        case VarEnum.VT_R4:
                            iOrientation = (Int32)oVariant.fltVal;
                            break;
                        case VarEnum.VT_UI4:
                            iOrientation = (Int32)oVariant.ulVal;
                            break;
                    }

                    // The variant is cleared only after its number has been copied into
                    // iOrientation, so the mapping below no longer depends on it.
                    oVariant.Clear();
                    
                    // Example: a VT_UI4 value of 3 returns Orientation_90, and a VT_R4 value of
                    // 1.0 truncates to 1 and returns Orientation_270. A value of 4, or -1, returns
                    // Orientation_Unknown.
                    switch(iOrientation)
                    {
                        case 0:
                            return DeviceOrientation.Orientation_0;
                        case 1:
                            return DeviceOrientation.Orientation_270;
                        case 3:
                            return DeviceOrientation.Orientation_90;
                        case 2:
                            return DeviceOrientation.Orientation_180;
                    }
                }
                return DeviceOrientation.Orientation_Unknown;
            }
        }
    }
}

/*
 * Reads device orientation through the Windows Sensor API COM interfaces. Initialize must run
 * first: it asks the sensor manager for all sensors and keeps the first that supports the simple
 * device orientation field. IsReady reports whether that sensor is in the ready state. Orientation
 * reads the sensor's current value and maps it to a DeviceOrientation, returning
 * Orientation_Unknown when no sensor was kept or the value is not in the mapping.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.Utilities.SensorAPI;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    internal class SensorCategories
    {
        /// <summary>
        /// Of these category GUIDs, Initialize passes only SENSOR_CATEGORY_ALL.
        /// </summary>
        public static readonly Guid SENSOR_CATEGORY_ALL = new Guid("{C317C286-C468-4288-9975-D4C4587C442C}");
        public static readonly Guid SENSOR_CATEGORY_LOCATION = new Guid("{BFA794E4-F964-4FDB-90F6-51056BFE4B44}");
        public static readonly Guid SENSOR_CATEGORY_ENVIRONMENTAL = new Guid("{323439AA-7F66-492B-BA0C-73E9AA0A65D5}");
        public static readonly Guid SENSOR_CATEGORY_MOTION = new Guid("{CD09DAF1-3B2E-4C3D-B598-B5E5FF93FD46}");
        public static readonly Guid SENSOR_CATEGORY_ORIENTATION = new Guid("{9E6C04B6-96FE-4954-B726-68682A473F69}");
        public static readonly Guid SENSOR_CATEGORY_MECHANICAL = new Guid("{8D131D68-8EF7-4656-80B5-CCCBD93791C5}");
        public static readonly Guid SENSOR_CATEGORY_ELECTRICAL = new Guid("{FB73FCD8-FC4A-483C-AC58-27B691C6BEFF}");
        public static readonly Guid SENSOR_CATEGORY_BIOMETRIC = new Guid("{CA19690F-A2C7-477D-A99E-99EC6E2B5648}");
        public static readonly Guid SENSOR_CATEGORY_LIGHT = new Guid("{17A665C0-9063-4216-B202-5C7A255E18CE}");
        public static readonly Guid SENSOR_CATEGORY_SCANNER = new Guid("{B000E77E-F5B5-420F-815D-0270A726F270}");
    }

    internal class OrientationSensorPropertyKeys
    {
        /// <summary>
        /// The keys share one format GUID and differ only in property id. Initialize and
        /// Orientation use the simple device orientation key.
        /// </summary>
        public static readonly PropertyKey SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 18);
        public static readonly PropertyKey SENSOR_DATA_TYPE_QUADRANT_ANGLE_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 15);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_X_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 2);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Y_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 3);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Z_DEGREES = new PropertyKey(new Guid("1637D8A2-4248-4275-865D-558DE84AEDFD"), 4);
    }

    /// <summary>
    /// Sequential layout keeps the GUID before the int, so the struct can be passed to native
    /// sensor calls in that field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct PropertyKey
    {
        public Guid fmtid;
        public int pid;

        /// <summary>
        /// Pairs a format GUID with a property id without validating either.
        /// </summary>
        public PropertyKey(Guid guid, int id)
        {
            fmtid = guid;
            pid = id;
        }
    }

    // make this class accessible from outside this assembly
    public class OrientationSensor
    {
        /// <summary>
        /// Null until Initialize finds a supporting sensor, and reset to null when Initialize
        /// fails.
        /// </summary>
        ISensor m_oSensor;

        // default constructor
        public OrientationSensor()
        {
        }

        // initialize the Orientation sensor
        public void Initialize()
        {
            try
            {
                // init sensor manager
                ISensorManager manager = new SensorManager() as ISensorManager;

                // get all sensors
                ISensorCollection sensorCollection;
                // A failing HRESULT becomes an exception here, which the catch turns into a null
                // sensor.
                Marshal.ThrowExceptionForHR(manager.GetSensorsByCategory(SensorCategories.SENSOR_CATEGORY_ALL, out sensorCollection));

                ulong numSensors;
                sensorCollection.GetCount(out numSensors);
                // Having no sensors at all is not an error; the method returns quietly.
                if(numSensors == 0)
                {
                    // Returning early or finding no match leaves m_oSensor unchanged, so a sensor
                    // kept by an earlier call survives.
                    return;
                }

                // walk the list of sensors and grab the first one that supports the orientation data field (many will still not support the high level data fields like this one)
                for(ulong index = 0; index < numSensors; index++)
                {
                    ISensor sensor;
                    // A failed GetAt aborts the whole scan through the catch, even if later
                    // sensors would have qualified.
                    Marshal.ThrowExceptionForHR(sensorCollection.GetAt(index, out sensor));

                    bool supported = false;
                    sensor.SupportsDataField(OrientationSensorPropertyKeys.SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION, out supported);
                    if(supported)
                    {
                        // The first supporting sensor wins; later ones are not examined.
                        m_oSensor = sensor;
                        break;
                    }
                }
            }
            catch // eat all exceptions
            {
                // indicate sensor initialize failed
                m_oSensor = null;
            }
        }

        // indicates whether sensor is in READY state, or if it is running and initialize is needed
        public bool IsReady
        {
            get
            {
                // A state other than ready, a failed GetState or a missing sensor all give false.
                if(m_oSensor != null)
                {
                    try
                    {
                        SensorState state;
                        Marshal.ThrowExceptionForHR(m_oSensor.GetState(out state));
                        if(state == SensorState.SENSOR_STATE_READY)
                        {
                            return true;
                        }
                    }
                    catch // eat all exceptions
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
                // Unlike Initialize and IsReady, this getter catches nothing, so a failed GetData
                // or GetSensorValue throws to the caller.
                if(m_oSensor != null)
                {
                    // get the orientation state from the accelerometer, if available.
                    ISensorDataReport data;
                    Marshal.ThrowExceptionForHR(m_oSensor.GetData (out data));

                    // get the device orientation
                    PropVariant val = new PropVariant();
                    Marshal.ThrowExceptionForHR(data.GetSensorValue(OrientationSensorPropertyKeys.SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION, ref val));
                    int orientationValue = -1;
                    // Only float and unsigned 32-bit variants are read. A float is truncated, so
                    // 2.7 gives 2, and any other type leaves -1.
                    switch ((System.Runtime.InteropServices.VarEnum)val.vt)
                    {
                        case VarEnum.VT_R4:
                            orientationValue = (int)val.fltVal;
                            break;
                        case VarEnum.VT_UI4:
                            orientationValue = (int)val.ulVal;
                            break;
                    }
                    // Frees the variant's contents once the integer has been copied out.
                    val.Clear();

                    // return with image orientation settings
                    switch(orientationValue)
                    {
                        // Values outside -1 to 3 fall through to the Unknown return below; for
                        // example, a reading of 1 maps to Orientation_270.
                        case -1:
                            return DeviceOrientation.Orientation_Unknown;

                        case 0:
                            return DeviceOrientation.Orientation_0;

                        case 1:
                            return DeviceOrientation.Orientation_270;

                        case 2:
                            return DeviceOrientation.Orientation_180;

                        case 3:
                            return DeviceOrientation.Orientation_90;
                    }
                }

                return DeviceOrientation.Orientation_Unknown;
            }
        }
    }
}

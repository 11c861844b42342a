/*
 * Holds Windows Sensor API identifiers as static readonly values: sensor category GUIDs and
 * orientation data-type property keys. Each key pairs a format GUID with a property number in a
 * PropertyKey struct laid out for native interop.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.SensorAPI
{
    /// <summary>
    /// Each field is a Guid parsed from its literal once, during static initialization; a malformed
    /// literal would throw a TypeInitializationException on first access to the class.
    /// </summary>
    class SensorCategories
    {
        public static readonly Guid SENSOR_CATEGORY_ALL = new Guid("C317C286-C468-4288-9975-D4C4587C442C");
        public static readonly Guid SENSOR_CATEGORY_LOCATION = new Guid("BFA794E4-F964-4FDB-90F6-51056BFE4B44");
        public static readonly Guid SENSOR_CATEGORY_ENVIRONMENTAL = new Guid("323439AA-7F66-492B-BA0C-73E9AA0A65D5");
        public static readonly Guid SENSOR_CATEGORY_MOTION = new Guid("CD09DAF1-3B2E-4C3D-B598-B5E5FF93FD46");
        public static readonly Guid SENSOR_CATEGORY_ORIENTATION = new Guid("9E6C04B6-96FE-4954-B726-68682A473F69");
        public static readonly Guid SENSOR_CATEGORY_MECHANICAL = new Guid("8D131D68-8EF7-4656-80B5-CCCBD93791C5");
        public static readonly Guid SENSOR_CATEGORY_ELECTRICAL = new Guid("FB73FCD8-FC4A-483C-AC58-27B691C6BEFF");
        public static readonly Guid SENSOR_CATEGORY_BIOMETRIC = new Guid("CA19690F-A2C7-477D-A99E-99EC6E2B5648");
        public static readonly Guid SENSOR_CATEGORY_LIGHT = new Guid("17A665C0-9063-4216-B202-5C7A255E18CE");
        public static readonly Guid SENSOR_CATEGORY_SCANNER = new Guid("B000E77E-F5B5-420F-815D-0270A726F270");
    }

    /// <summary>
    /// All five keys share one format GUID and differ only in their property number, so a key is
    /// told apart by the pair, never by the GUID alone.
    /// </summary>
    class OrientationSensorPropertyKeys
    {
        public static readonly PropertyKey SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION = new PropertyKey(new Guid("7F8383EC-D3EC-495C-A8CF-B8BBE85C2920"), 18);
        public static readonly PropertyKey SENSOR_DATA_TYPE_QUADRANT_ANGLE_DEGREES = new PropertyKey(new Guid("7F8383EC-D3EC-495C-A8CF-B8BBE85C2920"), 15);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_X_DEGREES = new PropertyKey(new Guid("7F8383EC-D3EC-495C-A8CF-B8BBE85C2920"), 2);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Y_DEGREES = new PropertyKey(new Guid("7F8383EC-D3EC-495C-A8CF-B8BBE85C2920"), 3);
        public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Z_DEGREES = new PropertyKey(new Guid("7F8383EC-D3EC-495C-A8CF-B8BBE85C2920"), 4);
    }

    /// <summary>
    /// Sequential layout keeps the 16-byte GUID before the 32-bit id, the field order of the native
    /// PROPERTYKEY; the struct has no string fields, so CharSet changes nothing here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct PropertyKey
    {
        public Guid fmtid;
        public int pid;

        /// <summary>
        /// Copies both parts as given; no check is made on the id.
        /// </summary>
        public PropertyKey(Guid guid, int id)
        {
            fmtid = guid;
            pid = id;
        }
    }
}

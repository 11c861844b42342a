using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.SensorAPI
{
	// From https://msdn.microsoft.com/en-us/library/windows/desktop/gg276520(v=vs.85).aspx

	/// <summary>
	/// Defines the GUIDs for the sensor categories.
	/// </summary>
	class SensorCategories
	{
		/// <summary>
		/// GUID for the SENSOR_CATEGORY_ALL category is: {C317C286-C468-4288-9975-D4C4587C442C}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_ALL = new Guid(0xC317C286, 0xC468, 0x4288, 0x99, 0x75, 0xD4, 0xC4, 0x58, 0x7C, 0x44, 0x2C);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_LOCATION category is: {BFA794E4-F964-4FDB-90F6-51056BFE4B44}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_LOCATION = new Guid(0xBFA794E4, 0xF964, 0x4FDB, 0x90, 0xF6, 0x51, 0x05, 0x6B, 0xFE, 0x4B, 0x44);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_ENVIRONMENTAL category is: {323439AA-7F66-492B-BA0C-73E9AA0A65D5}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_ENVIRONMENTAL = new Guid(0x323439AA, 0x7F66, 0x492B, 0xBA, 0x0C, 0x73, 0xE9, 0xAA, 0x0A, 0x65, 0xD5);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_MOTION category is: {CD09DAF1-3B2E-4C3D-B598-B5E5FF93FD46}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_MOTION = new Guid(0xCD09DAF1, 0x3B2E, 0x4C3D, 0xB5, 0x98, 0xB5, 0xE5, 0xFF, 0x93, 0xFD, 0x46);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_ORIENTATION category is: {9E6C04B6-96FE-4954-B726-68682A473F69}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_ORIENTATION = new Guid(0x9E6C04B6, 0x96FE, 0x4954, 0xB7, 0x26, 0x68, 0x68, 0x2A, 0x47, 0x3F, 0x69);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_MECHANICAL category is: {8D131D68-8EF7-4656-80B5-CCCBD93791C5}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_MECHANICAL = new Guid(0x8D131D68, 0x8EF7, 0x4656, 0x80, 0xB5, 0xCC, 0xCB, 0xD9, 0x37, 0x91, 0xC5);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_ELECTRICAL category is: {FB73FCD8-FC4A-483C-AC58-27B691C6BEFF}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_ELECTRICAL = new Guid(0xFB73FCD8, 0xFC4A, 0x483C, 0xAC, 0x58, 0x27, 0xB6, 0x91, 0xC6, 0xBE, 0xFF);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_BIOMETRIC category is: {CA19690F-A2C7-477D-A99E-99EC6E2B5648}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_BIOMETRIC = new Guid(0xCA19690F, 0xA2C7, 0x477D, 0xA9, 0x9E, 0x99, 0xEC, 0x6E, 0x2B, 0x56, 0x48);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_LIGHT category is: {17A665C0-9063-4216-B202-5C7A255E18CE}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_LIGHT = new Guid(0x17A665C0, 0x9063, 0x4216, 0xB2, 0x02, 0x5C, 0x7A, 0x25, 0x5E, 0x18, 0xCE);

		/// <summary>
		/// GUID for the SENSOR_CATEGORY_SCANNER category is: {B000E77E-F5B5-420F-815D-0270A726F270}
		/// </summary>
		public static readonly Guid SENSOR_CATEGORY_SCANNER = new Guid(0xB000E77E, 0xF5B5, 0x420F, 0x81, 0x5D, 0x02, 0x70, 0xA7, 0x26, 0xF2, 0x70);

	}

	// From https://msdn.microsoft.com/en-us/library/windows/desktop/ff462682(v=vs.85).aspx

	/// <summary>
	/// Defines the base properties for sensors.
	/// </summary>
	class OrientationSensorPropertyKeys
	{
		/// <summary>
		/// <para>Header - FMTID/PID for the SensorDataTypeSimpleDeviceOrientation property.</para>
		/// <para>This property gets a unsigned integer value representing the platform's best guess of where the device is sitting in space.</para>
		/// </summary>
		/// <remarks>
		/// The property format identifier is {1637D8A2-4248-4275-865D-558DE84AEDFD}
		/// The property identifier is 18 (from 0 to 18)
		/// There are a number of platform-defined constants to represent the values of this property.
		/// This property value is the sum of up to three of the following values:
		///		0 - SENSOR_DATA_TYPE_DEVICE_UNKNOWN - The device could not determine its Cardinal orientation.
		///		1 - SENSOR_DATA_TYPE_DEVICE_FRONT - The Cardinal orientation is Front (also known as North or Portrait - Primary).
		///		2 - SENSOR_DATA_TYPE_DEVICE_BACK - The Cardinal orientation is Back (also known as South).
		///		4 - SENSOR_DATA_TYPE_DEVICE_LEFT_SIDE - The Cardinal orientation is Left-side (also known as East or Portrait - Secondary).
		///		8 - SENSOR_DATA_TYPE_DEVICE_RIGHT_SIDE - The Cardinal orientation is Right-side (also known as West).
		///		16 - SENSOR_DATA_TYPE_DEVICE_TOP - The Cardinal orientation is Top (also known as Landscape - Primary or Up).
		///		32 - SENSOR_DATA_TYPE_DEVICE_BOTTOM - The Cardinal orientation is Bottom (also known as Landscape - Secondary or Down).
		/// Unknown is treated as a mutually exclusive value that cannot be combined with other values.
		/// For this property, select one of Front, Back, Left-side, or Right-side, and at most one of Top or Bottom.
		/// Otherwise you might produce unexpected and platform-dependent results.
		/// Values whose sum results in an invalid combination (like both "Top" and "Bottom") will produce platform-defined results.
		/// Microsoft Windows 7 and Microsoft Windows Server 2008 R2: This enumeration value is not supported.
		/// </remarks>
		public static readonly PropertyKey SENSOR_DATA_TYPE_SIMPLE_DEVICE_ORIENTATION = new PropertyKey(new Guid(0x1637D8A2, 0x4248, 0x4275, 0x86, 0x5D, 0x55, 0x8D, 0xE8, 0x4A, 0xED, 0xFD), 18);

		/// <summary>
		/// <para>Header - FMTID/PID for the SensorDataTypeQuadrantAngleDegrees property key.</para>
		/// <para>This property gets a floating point number value representing the physical dihedral angle the device is currently posed in.</para>
		/// </summary>
		/// <remarks>
		/// The property format identifier is {1637D8A2-4248-4275-865D-558DE84AEDFD}
		/// The property identifier is 15
		/// Clockwise rotation is positive.
		/// </remarks>
		public static readonly PropertyKey SENSOR_DATA_TYPE_QUADRANT_ANGLE_DEGREES = new PropertyKey(new Guid(0x1637D8A2, 0x4248, 0x4275, 0x86, 0x5D, 0x55, 0x8D, 0xE8, 0x4A, 0xED, 0xFD), 15);

		/// <summary>
		/// <para>Header - FMTID/PID for the SensorDataTypeTiltXDegrees pert key.</para>
		/// <para>This property gets a floating point number value representing the rotation in degrees around the X-Axis of the device.</para>
		/// </summary>
		/// <remarks>
		/// The property format identifier is {1637D8A2-4248-4275-865D-558DE84AEDFD}
		/// The property identifier is 2.
		/// The value is in the range {-180.0f … 180.0f }
		/// A right-hand coordinate system is used, so that clockwise rotation about the X-axis is positive.
		/// </remarks>
		public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_X_DEGREES = new PropertyKey(new Guid(0x1637D8A2, 0x4248, 0x4275, 0x86, 0x5D, 0x55, 0x8D, 0xE8, 0x4A, 0xED, 0xFD), 2);

		/// <summary>
		/// <para>Header - FMTID/PID for the SensorDataTypeTiltXDegrees pert key.</para>
		/// <para>This property gets a floating point number value representing the rotation in degrees around the Y-Axis of the device.</para>
		/// </summary>
		/// <remarks>
		/// The property format identifier is {1637D8A2-4248-4275-865D-558DE84AEDFD}
		/// The property identifier is 3.
		/// The value is in the range {-90.0f … 90.0f}
		/// A right-hand coordinate system is used, so that clockwise rotation about the Y-axis is positive.
		/// </remarks>
		public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Y_DEGREES = new PropertyKey(new Guid(0x1637D8A2, 0x4248, 0x4275, 0x86, 0x5D, 0x55, 0x8D, 0xE8, 0x4A, 0xED, 0xFD), 3);

		/// <summary>
		/// <para>Header - FMTID/PID for the SensorDataTypeTiltXDegrees pert key.</para>
		/// <para>This property gets a floating point number value representing the rotation in degrees around the Z-Axis of the device.</para>
		/// </summary>
		/// <remarks>
		/// The property format identifier is {1637D8A2-4248-4275-865D-558DE84AEDFD}
		/// The property identifier is 4.
		/// The value is in the range {-180.0f … 180.0f}
		/// A right-hand coordinate system is used, so that clockwise rotation about the Z-axis is positive.
		/// </remarks>
		public static readonly PropertyKey SENSOR_DATA_TYPE_TILT_Z_DEGREES = new PropertyKey(new Guid(0x1637D8A2, 0x4248, 0x4275, 0x86, 0x5D, 0x55, 0x8D, 0xE8, 0x4A, 0xED, 0xFD), 4);

	}
}

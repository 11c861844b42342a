/*
 * Holds GUID constants built during type initialization from strings passed through
 * LookupStrings.DecodeString. OrientationSensor.Initialize passes SensorManagerGuid as the
 * category argument to GetSensorsByCategory. If any decoded string is not a valid GUID, the Guid
 * constructor throws, the type initializer fails, and every later access to this class fails as
 * well.
 */
using System;

internal class SensorGuids
{
	/// <summary>
	/// This is the only one of these GUIDs that the sensor lookup in OrientationSensor uses.
	/// </summary>
	public static readonly Guid SensorManagerGuid = new Guid(LookupStrings.DecodeString("ᒬᒜᒚᒠᒬᒛᒡᒟᒬᒝᒟᒡᒝᒛᒡᒡᒢᒢᒠᒞᒭᒝᒬᒝᒞᒡᒠᒬᒝᒝᒛᒬ"));
	public static readonly Guid SensorCollectionGuid = new Guid(LookupStrings.DecodeString("ᒫᒯᒪᒠᒢᒝᒮᒝᒯᒢᒟᒝᒝᒯᒭᒫᒢᒙᒯᒟᒞᒚᒙᒞᒟᒫᒯᒮᒝᒫᒝᒝ"));
	public static readonly Guid SensorGuid = new Guid(LookupStrings.DecodeString("ᒜᒛᒜᒝᒜᒢᒪᒪᒠᒯᒟᒟᒝᒢᒛᒫᒫᒪᒙᒬᒠᒜᒮᒢᒪᒪᒙᒪᒟᒞᒭᒞ"));
	public static readonly Guid SensorDataReportGuid = new Guid(LookupStrings.DecodeString("ᒬᒭᒙᒢᒭᒪᒯᒚᒜᒫᒛᒮᒝᒬᒜᒭᒫᒞᒢᒡᒫᒞᒮᒞᒯᒯᒢᒜᒯᒭᒝᒟ"));
	public static readonly Guid SensorEventsGuid = new Guid(LookupStrings.DecodeString("ᒢᒮᒟᒬᒙᒝᒫᒟᒢᒟᒯᒮᒝᒢᒞᒝᒫᒠᒛᒟᒟᒡᒟᒡᒛᒪᒝᒠᒜᒯᒟᒢ"));
	public static readonly Guid SensorEventSinkGuid = new Guid(LookupStrings.DecodeString("ᒡᒭᒚᒜᒚᒭᒟᒡᒡᒮᒯᒠᒝᒟᒞᒟᒡᒙᒫᒞᒬᒬᒬᒫᒭᒢᒜᒠᒢᒚᒬᒞ"));
	public static readonly Guid SensorCollectionEventsGuid = new Guid(LookupStrings.DecodeString("ᒯᒫᒠᒜᒯᒬᒭᒡᒯᒬᒝᒪᒝᒡᒜᒬᒪᒬᒞᒡᒛᒠᒫᒟᒢᒚᒬᒟᒫᒮᒯᒯ"));
	public static readonly Guid SensorManagerEventsGuid = new Guid(LookupStrings.DecodeString("ᒬᒪᒚᒢᒟᒢᒙᒯᒪᒛᒬᒠᒝᒠᒠᒭᒪᒢᒢᒮᒢᒢᒮᒬᒟᒮᒛᒫᒞᒟᒝᒡ"));
	public static readonly Guid SensorDataFieldsGuid = new Guid(LookupStrings.DecodeString("ᒚᒠᒪᒟᒟᒞᒬᒙᒢᒙᒟᒜᒝᒛᒚᒟᒫᒛᒙᒛᒞᒬᒠᒪᒛᒞᒞᒮᒚᒡᒬᒮ"));
	public static readonly Guid PropertyStoreGuid = new Guid(LookupStrings.DecodeString("ᒫᒙᒙᒙᒮᒠᒠᒮᒯᒞᒫᒞᒝᒛᒙᒯᒡᒚᒞᒭᒙᒛᒠᒙᒪᒠᒛᒟᒯᒛᒠᒙ"));
}

/*
 * Builds PropertyKey values for sensor queries. All five keys use the same encoded GUID string and
 * differ only by property id.
 */
using System;

internal class SensorPropertyKeys
{
	/// <summary>
	/// OrientationSensor uses this key both to choose a sensor through SupportsDataField and to
	/// read the value from a data report.
	/// </summary>
	public static readonly PropertyKey SensorOrientationKey = new PropertyKey(new Guid(LookupStrings.DecodeString("ᒚᒟᒜᒠᒭᒡᒪᒛᒖᒝᒛᒝᒡᒖᒝᒛᒠᒞᒖᒡᒟᒞᒭᒖᒞᒞᒡᒭᒮᒡᒝᒪᒮᒭᒯᒭ")), 18);
	public static readonly PropertyKey SensorTypeKey = new PropertyKey(new Guid(LookupStrings.DecodeString("ᒚᒟᒜᒠᒭᒡᒪᒛᒖᒝᒛᒝᒡᒖᒝᒛᒠᒞᒖᒡᒟᒞᒭᒖᒞᒞᒡᒭᒮᒡᒝᒪᒮᒭᒯᒭ")), 15);
	public static readonly PropertyKey SensorIdKey = new PropertyKey(new Guid(LookupStrings.DecodeString("ᒚᒟᒜᒠᒭᒡᒪᒛᒖᒝᒛᒝᒡᒖᒝᒛᒠᒞᒖᒡᒟᒞᒭᒖᒞᒞᒡᒭᒮᒡᒝᒪᒮᒭᒯᒭ")), 2);
	public static readonly PropertyKey SensorNameKey = new PropertyKey(new Guid(LookupStrings.DecodeString("ᒚᒟᒜᒠᒭᒡᒪᒛᒖᒝᒛᒝᒡᒖᒝᒛᒠᒞᒖᒡᒟᒞᒭᒖᒞᒞᒡᒭᒮᒡᒝᒪᒮᒭᒯᒭ")), 3);
	public static readonly PropertyKey SensorStateKey = new PropertyKey(new Guid(LookupStrings.DecodeString("ᒚᒟᒜᒠᒭᒡᒪᒛᒖᒝᒛᒝᒡᒖᒝᒛᒠᒞᒖᒡᒟᒞᒭᒖᒞᒞᒡᒭᒮᒡᒝᒪᒮᒭᒯᒭ")), 4);
}

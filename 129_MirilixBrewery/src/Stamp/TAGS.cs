namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// XML element and attribute names of the stamp elements. The element names are the HowTo
	/// tags of TSObject, and commands are read under the name TSCommand writes.
	/// </summary>
	public class TAGS
	{
		public const string GRAPHICSSTATE = TSObject.HL_GRAPHICSSTATE;
		public const string PENSTYLE      = TSObject.HL_PENSTYLE;
		public const string RECTANGLE     = TSObject.HL_RECTANGLE;
		public const string INDEX         = "Index";
		public const string COMMAND       = TSAnnotation.ST_COMMANDENTRY;
		public const string FILL          = "Fill";
		public const string OUTLINE       = "Outline";
		public const string GRADIENT      = "Gradient";
	}
}

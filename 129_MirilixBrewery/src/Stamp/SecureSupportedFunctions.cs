namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// XML names of the text element and of its commands.
	/// </summary>
	public class SecureSupportedFunctions
	{
		public const string sttText        = TSObject.HL_TEXT;
		public const string sCommandIndex  = "Index";
		public const string sttCommandNode = TSAnnotation.ST_COMMANDENTRY;
	}
}

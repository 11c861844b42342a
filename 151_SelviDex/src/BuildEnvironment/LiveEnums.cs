namespace Mirilix.BuildEnvironment.LiveEnums
{
	/// <summary>
	/// The engine's transparency blend modes a stamp is written with, numbered 0-12.
	/// </summary>
	public enum bcePDFTransparencyBlendMode
	{
	}
}

/*
 * Identifies well-known folders by sequential codes from 0 to 9; ApplicationData is zero, so it is
 * the default value.
 */
namespace Mirilix.Core.Utilities.IO
{
	public enum BBFolders
	{
		ApplicationData = 0x00,
		LocalApplicationData = 0x01,
		CommonApplicationData = 0x02,
		Desktop = 0x03,
		Fonts = 0x04,
		MyDocuments = 0x05,
		MyPictures = 0x06,
		BBUserData = 0x07,
		BBProgramData = 0x08,
		LocalApplicationDataMirilixRevuVersion = 0x09
	}
}

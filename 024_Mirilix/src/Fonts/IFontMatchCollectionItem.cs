/*
 * An entry that hands out new match items and can be marked corrupt.
 */
namespace Mirilix.Fonts {

	public interface IFontMatchCollectionItem {
		IFontMatchItem AddNewItem();

		bool Corrupt { get; set; }
	}
}

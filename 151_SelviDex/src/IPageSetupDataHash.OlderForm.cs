/*
 * Extends the settings store with page setup data: native, global and default setup names, the
 * current type, name and file, a list of setup items, Restore and SetMedia.
 */
using System.Collections.Generic;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IPageSetupDataHash : IDataHash
	{
		string NativePageSetupName { get; }

		string[] GlobalPageSetupNames { get; }

		string DefaultPageSetup { get; }

		string CurrentPageType { get; }

		string CurrentPageSetupName { get; set; }

		string CurrentPageSetupFileName { get; set; }

		IList<PageSetupItem> PageSetupInfo { get; set; }

		void Restore();

		void SetMedia(Media pMedia);
	}
#pragma warning restore CS1591
}

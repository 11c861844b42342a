namespace Mirilix.Windows
{
	#region Enums
	// ExplorerItemType: One of these is returned for each TreeView double-click
	internal enum ExplorerItemType { FILE, FOLDER, SPECIAL };
	// Special file objects
	public enum SpecialFolderEnum { Normal, MyNetwork, EntireNetwork, MicrosofWindowsNetwork }
	#endregion
}

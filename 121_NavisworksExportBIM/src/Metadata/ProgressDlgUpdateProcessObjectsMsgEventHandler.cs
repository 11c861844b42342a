namespace NavisworksExportBIM.Metadata
{
	/// <summary>
	/// Reports that currentIndex of totalNumber objects have been processed (1-based), so the
	/// progress dialog can show " Objects (currentIndex / totalNumber)".
	/// </summary>
	public delegate void ProgressDlgUpdateProcessObjectsMsgEventHandler(int currentIndex, int totalNumber);
}

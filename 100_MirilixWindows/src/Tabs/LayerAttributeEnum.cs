namespace Mirilix.Windows.Tabs
{
	/// <summary>
	/// Canceled is pinned to zero, so a default value reads as canceled.
	/// </summary>
	internal enum StageTagResult
	{
		Canceled = 0,

		Skipped,

		Done
	}

	// Controls when to pop up the "Layer Selection" dialog
	public enum LayerSelectionType
	{
		// never show the LayerDialog
		None,

		// show the LayerDialog if the layer setting is not just "None"
		NotNone,

		// show the LayerDialog all the time
		Both,
	}
}

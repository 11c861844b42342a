namespace DradeZa.Util.Report
{
	/// <summary>
	/// Report Tracker interface
	/// </summary>
	public interface IReportTracker
	{
		/// <summary>
		/// If the user canceled
		/// </summary>
		bool Canceled { get; }

		/// <summary>
		/// Update the progress
		/// </summary>
		void UpdateProgress();

		/// <summary>
		/// Resets the progress
		/// </summary>
		/// <param name="pFactor">The amount of progress the next task is worth</param>
		void ResetProgress(float pFactor);

		/// <summary>
		/// Sets the progress text
		/// </summary>
		/// <param name="pText">The text to set</param>
		void SetProgressText(string pText);
	}
}

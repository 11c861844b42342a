/*
 * Holds static control point edit state for the whole process. SetEditControlPoint records a mode
 * and raises a pending flag. ConsumeEditControlPoint hands that mode name back once and afterwards
 * returns the input manager's default interaction mode. EditControlPointType reads the last
 * recorded mode at any time.
 */
using Mirilix.Windows.View.Input.Edit;

namespace Mirilix.Windows.View.Input
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// This class keeps track of Modal changes between conrol points
	/// so that when the user switches back to PanZoom the control point mode left off.
	/// </summary>
	internal static class ControlPointTracker
	{
		/// <summary>
		/// Starts at "PanZoom", which EditControlPointType maps to Add through its default branch.
		/// </summary>
		private static string smEditControlPointState = "PanZoom";
		/// <summary>
		/// True only between a SetEditControlPoint call and the next ConsumeEditControlPoint.
		/// </summary>
		private static bool smIsEditControlPoint = false;
		public static bool IsEditControlPoint
		{
			get
			{
				return smIsEditControlPoint;
			}
		}

		public static EditControlPoint.EditControlPointEnu EditControlPointType
		{
			get
			{
				switch (smEditControlPointState)
				{
					case "AddControlPoint":
						{
							return EditControlPoint.EditControlPointEnu.Add;
						}
					case "SubtractControlPoint":
						{
							return EditControlPoint.EditControlPointEnu.Subtract;
						}
					case "ConvertControlPoint":
						{
							return EditControlPoint.EditControlPointEnu.Convert;
						}
					default:
						{
							return EditControlPoint.EditControlPointEnu.Add;
						}
				}
			}
		}


		public static void SetEditControlPoint(EditControlPoint.EditControlPointEnu pMode)
		{
			smIsEditControlPoint = true;
			// A mode outside the three cases still sets the flag but keeps the previous name.
			switch (pMode)
			{
				case EditControlPoint.EditControlPointEnu.Add:
					{
						smEditControlPointState = "AddControlPoint";
						break;
					}
				case EditControlPoint.EditControlPointEnu.Subtract:
					{
						smEditControlPointState = "SubtractControlPoint";
						break;
					}
				case EditControlPoint.EditControlPointEnu.Convert:
					{
						smEditControlPointState = "ConvertControlPoint";
						break;
					}
			}
		}

		/// <summary>
		/// The stored name survives consumption. After SetEditControlPoint(Subtract), the first
		/// call returns "SubtractControlPoint" and the second returns the default mode, while
		/// EditControlPointType still reports Subtract.
		/// </summary>
		public static string ConsumeEditControlPoint()
		{
			if (smIsEditControlPoint)
			{
				smIsEditControlPoint = false;
				return smEditControlPointState;
			}
			return Redline.Core.InputManager.DefaultInterractionMode;
		}
	}
}

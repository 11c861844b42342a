using System.Collections.Generic;

namespace Mirilix.Q.API.DataModel.Internal
{
	/// <summary>
	/// A workflow for the request
	/// </summary>
	public class Workflow
	{
		/// <summary>
		/// A Workflow is made up inner Activities
		/// </summary>
		private List<Activity> _activities;
		public List<Activity> Activities
		{
			get { return _activities; }
			set { _activities = value; }
		}

		/// <summary>
		/// Constructor for the workflow
		/// </summary>
		public Workflow()
		{
			// Starts empty rather than null, so callers can add activities without a null check.
			Activities = new List<Activity>();
		}
	}
}

namespace Mirilix.Q.API.DataModel.Operations.Base
{
	/// <summary>
	/// Options for an operation you can submit to the QAPI
	/// </summary>
	public class OperationOptions
	{
		private int _timeoutSeconds;
		/// <summary>
		/// The Timeout in seconds that the activity should run before giving up.
		/// </summary>
		public int TimeoutSeconds
		{
			get { return _timeoutSeconds; }
			set { _timeoutSeconds = value; }
		}

		/// <summary>
		/// Converts the Options to a paramater string as it is need for activity.body
		/// </summary>
		/// <returns>a string of paramaters</returns>
		public virtual string ToParamString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public OperationOptions ()
		{
			// Every options subclass that calls base() starts with this value unless it changes
			// it.
			TimeoutSeconds = 180000;
		}
	}
}

using System.Linq;

namespace Mirilix.Q.API.DataModel.Operations.Base
{
	/// <summary>
	/// Generic result object that is queued on the client when it polls for a result. 
	/// </summary>
	public class JobResult
	{
		/// <summary>
		/// Subclasses add typed fields on top of this code and the raw JSON.
		/// </summary>
		private int _resultCode;
        /// <summary>
		/// The result code from the job.  See <see cref="Mirilix.DataModel.ResultCode" >
		/// ResultCode</see> for descriptions of what is returned
		/// </summary>
		public int ResultCode
		{
			get
			{
				return _resultCode;
			}
			set
			{
				_resultCode = value;
			}
		}


		private string _resultJson;
		public string ResultJson
		{
			get
			{
				return _resultJson;
			}
			set
			{
				_resultJson = value;
			}
		}
	}
}

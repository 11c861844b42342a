using Mirilix.Stamp;

namespace Mirilix.Stamp
{
	/// <summary>
	/// Describes the fact that this is a class containing StampElementDatas
	/// </summary>
	public interface ITrackStampData
	{
		StampData GetStampData(); //Gets the enclosing StampData Class
		void SetStampData( StampData pData ); //Sets the enclosing StampData Class
	}

	/// <summary>
	/// The kinds of transactions that can be recorded
	/// </summary>
	public enum TransactionTypes
	{
		/// <summary>
		/// Implicit values 0, 1 and 2; inserting a member shifts the ones after it.
		/// </summary>
		Add,
		Edit,
		Delete
	}
}

namespace Mirilix.IFC.Data
{
	/// <summary>
	/// The functions that IFCElectricDistributionPoint reads from ".NAME." tokens; NULL when a token names
	/// none.
	/// </summary>
	public enum IFCElectricDistributionPointFunctionEnum
	{
		NULL = -1,
		ALARMPANEL,
		CONSUMERUNIT,
		CONTROLPANEL,
		DISTRIBUTIONBOARD,
		GASDETECTORPANEL,
		INDICATORPANEL,
		MIMICPANEL,
		MOTORCONTROLCENTRE,
		SWITCHBOARD,
		USERDEFINED,
		NOTDEFINED
	}
}

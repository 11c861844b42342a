/*
 * Demand-load modes for ARX modules: disabled, on object detection, or on command invocation.
 */
namespace Mirilix.Interop.acad
{
	public enum AcARXDemandLoad
	{
		acDemanLoadDisable = 0,
		acDemandLoadOnObjectDetect = 1,
		acDemandLoadCmdInvoke = 2,
	}
}

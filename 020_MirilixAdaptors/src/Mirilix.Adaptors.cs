/*
 * Defines the orientation and scale choices that each plugin adaptor maps onto its application's
 * page-setup values.
 */
namespace Mirilix.Adaptors {
	
	public enum BbOrientation {
		
		Portrait = 0,
		
		Landscape = 1,
	}
	
	public enum BbScaleType {
		
		ScaleToFit = 0,
		
		Percent400 = 1,
		
		Percent200 = 2,
		
		Percent100 = 3,
		
		Percent50 = 4,
		
		Percent25 = 5,
		
		Custom = 6,
		
		FileDefined = 7,
		
		DrawingToPlot = 8,
	}
}

/*
 * Plain holder that groups a drawing's page setup type, name, custom settings and native document.
 */
namespace SelviDex.Batch;

public class PageSetupRetoreData
{
	public string[] DrawingCustomSettings { get; set; }

	public pbPageSetupTypeEnu DrawingPageSetupType { get; set; }

	public string DrawingPageSetupName { get; set; }

	public ANativeDoc NativeDoc { get; set; }
}

/*
 * Three save choices: skip saving, overwrite, or save into a specified folder.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
	public enum SaveOption
    {
		DoNotSave,
		SaveAndOverwrite,
        SaveToSpecifiedFolder
	}
}

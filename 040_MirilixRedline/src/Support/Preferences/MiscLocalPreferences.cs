/*
 * Caches three values from the "Misc" preferences section: the rulers flag and the initial open
 * and create directories. The constructor registers a load callback for "Misc", so the fields are
 * refilled each time that section is loaded. Each setter updates its field and writes the value
 * straight into the shared PreferencesDictionary, which also marks "Misc" as changed.
 */
using Mirilix.Utilities.Revu;

namespace Mirilix.Redline.Support.Preferences
{
	public class MiscLocalPreferences
	{
		private Redline mRedline;
		private bool mShowRulers;
		private string mOpenDirectory;
		private string mCreateDirectory;

		public MiscLocalPreferences(Redline pRedline)
		{
			this.mRedline = pRedline;
			this.mRedline.PreferencesDictionary.RegisterForLoad(this.LoadMiscPreferences, new string[]
			{
				"Misc"
			});
		}

		private void LoadMiscPreferences(object a, PreferencesDictionaryEventArgs b)
		{
			// Missing or unparsable text falls back to false. A missing key is first looked up in
			// NetDeployUserPreferences by GetString.
			this.mShowRulers = b.PrefDict.GetBool("Misc", "ShowRulers", false);
			// Null is the default when neither the dictionary nor NetDeployUserPreferences has the
			// key.
			this.mOpenDirectory = b.PrefDict.GetString("Misc", "InitialOpenDirectory", null);
			this.mCreateDirectory = b.PrefDict.GetString("Misc", "InitialCreateDirectory", null);
		}

		public bool ShowRulers
		{
			get => this.mShowRulers;
			set
			{
				this.mShowRulers = value;
				this.mRedline.PreferencesDictionary.SetBool("Misc", "ShowRulers", this.mShowRulers);
			}
		}

		public string InitialOpenDirectory
		{
			get => this.mOpenDirectory;
			set
			{
				this.mOpenDirectory = value;
				this.mRedline.PreferencesDictionary.SetString("Misc", "InitialOpenDirectory", this.mOpenDirectory);
			}
		}

		public string InitialCreateDirectory
		{
			get => this.mCreateDirectory;
			set
			{
				this.mCreateDirectory = value;
				this.mRedline.PreferencesDictionary.SetString("Misc", "InitialCreateDirectory", this.mCreateDirectory);
			}
		}
	}
}

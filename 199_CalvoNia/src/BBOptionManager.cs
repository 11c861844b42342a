/*
 * Keeps process-wide plugin options in one instance created on first access: a shared-coordinate
 * flag stored as text, the name of the file being uploaded, and fixed answers for the icon path,
 * the version label and a config folder per Revit version. Callers reach all of it through
 * Instance. Initialize does nothing, so the state is ready as soon as the instance exists.
 */
using System;
using System.IO;
using System.Reflection;

namespace CalvoNia
{
    /// <summary>
    /// Lazily created singleton whose shared-coordinate option defaults to "true". It is distinct
    /// from CalvoNia.Utils.BBOptionManager.
    /// </summary>
    internal class BBOptionManager
    {
        private static BBOptionManager instance;

        private string usesharedcoordinate_option;
        private string uploading_filename;

        /// <summary>
        /// The shared-coordinate option starts as "true", so UseSharedCoordinate returns true until
        /// a setter changes it.
        /// </summary>
        private BBOptionManager() { usesharedcoordinate_option = "true"; }
        public static BBOptionManager Instance
        {
			get
            {
				if (instance == null)
					instance = new BBOptionManager();
				return instance;
			}
		}

        public void Initialize()
        {
        }

        public string GetPluginIconUri()
        {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            return Path.Combine(Path.GetDirectoryName(assemblyLocation), "Images\\BB_Image.png");
        }

        public string GetPluginVersion() { return " v1.0"; }

        public string GetConfigPath()
        {
            // The Revit version string is appended straight after the fixed folder name with no
            // separator. CreateDirectory also builds any missing parent folders.
            string eindConfigDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                "\\Mirilix\\PridarioForRevit" + Utils.WelvoDorSystem.Instance.GetRevitVersion();
            if (!Directory.Exists(eindConfigDir))
                Directory.CreateDirectory(eindConfigDir);

            return eindConfigDir;
        }

        //---------- Getter and Setter

        public void SetUseSharedCoordinateOption(bool flag)
        {
            if (flag)
                SetUseSC_option("true");
            else
                SetUseSC_option("false");
        }

        public void SetUseSC_option(string option) {
            usesharedcoordinate_option = option;
        }


        public bool UseSharedCoordinate() {

            string str = GetUseSC_option();

            // This is a case-insensitive substring test, so "TRUE" and "nottrue" both give true
            // and "false" gives false. A null option throws at ToLower.
            if (str.ToLower().IndexOf("true") != -1)
                return true;
            else
                return false;
        }

        public void SetUploadingFileName(string filename) { uploading_filename = filename;  }

        public string GetUploadingFileName() { return uploading_filename; }

        public string GetUseSC_option() {
            return usesharedcoordinate_option;
        }
    }
}

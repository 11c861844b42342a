namespace CalvoNia.Utils
{
    /// <summary>
    /// Separate singleton from CalvoNia.BBOptionManager, so values set on one are not seen by the
    /// other. Here the shared-coordinate option starts null and the 3D view option starts false.
    /// </summary>
    internal class BBOptionManager
    {
        private static BBOptionManager instance;

        private string uploadstatus;
        private bool useselected3dviewoption;
        private string usesharedcoordinate_option;

        private BBOptionManager() { useselected3dviewoption = false; }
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

        public void SetUseSelected3DViewOption(bool option)
        {
            this.useselected3dviewoption = option;
        }

        public bool GetUseSelected3DViewOption()
        {
            return this.useselected3dviewoption;
        }

        public string GetUseSC_option()
        {
            return usesharedcoordinate_option;
        }

        public void SetUseSC_option(string option)
        {
            usesharedcoordinate_option = option;
        }

        /// <summary>
        /// Only this class can set the status, and it reads null until then.
        /// </summary>
        private void SetUploadStatus(string status) { uploadstatus = status; }
        public string GetUploadStatus() { return uploadstatus; }
    }
}

namespace Mirilix.Studio
{
    partial class Service
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = global::Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒼᓎᓛᓟᓒᓌᓎ");
        }
        #endregion
    }
}

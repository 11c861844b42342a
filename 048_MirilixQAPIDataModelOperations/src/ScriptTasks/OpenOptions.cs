namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class OpenOptions : OperationOptions
    {
        #region properties

        public string FileName { get; set; }

        public string Password { get; set; }

        #endregion


        #region methods

        public OpenOptions()
            : base()
        {
            Password = null;
        }


        public override string ToParamString()
        {
            string json = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append("\"" + FileName + "\"");

            // Only null skips the password; an empty string still adds a second field, giving
            // "a.pdf","" rather than "a.pdf".
            if (Password != null)
            {
                arrayBuilder.Append(",\"" + Password + "\"");
            }

            json = arrayBuilder.ToString();

            return json;
        }

        #endregion
    }
}

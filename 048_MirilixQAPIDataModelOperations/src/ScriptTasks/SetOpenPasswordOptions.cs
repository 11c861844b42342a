/*
 * Formats a password and an encryption level as two single-quoted script arguments, with the level
 * defaulting to "40bit" in the constructor.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetOpenPasswordOptions : OperationOptions
    {

        public string Password { get; set; }

        public string EncryptionLevel { get; set; }

        public SetOpenPasswordOptions()
        {
            EncryptionLevel = "40bit";
        }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            // Password "pw" with the default level gives 'pw','40bit'; a null password gives ''.
            sb.Append("'" + Password + "'");
            sb.Append(",'" + EncryptionLevel + "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}

/*
 * Formats PDF security settings as a script argument list: the permission password and the
 * permission bits always, then the open password and the encryption level only while each is
 * present. A missing open password drops the level as well, since the method returns before
 * reaching it.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetPDFSecurityOptions : OperationOptions
    {

        public string PermissionPassword { get; set; }

        public PermissionFlags PermissionFlags { get; set; }

        public string OpenPassword { get; set; }

        public string EncryptionLevel { get; set; }

        public SetPDFSecurityOptions()
        {
            EncryptionLevel = "40bit";
        }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            sb.Append("'" + PermissionPassword + "'");
            // The flags go out as their int value, so Print | EditMarkups writes 9.
            sb.Append("," + (int) PermissionFlags);

            if (string.IsNullOrEmpty(OpenPassword))
            {
                paramString = sb.ToString();
                return paramString;
            }
            sb.Append(",'" + OpenPassword + "'");

            if (string.IsNullOrEmpty(EncryptionLevel))
            {
                paramString = sb.ToString();
                return paramString;
            }
            sb.Append(",'" + EncryptionLevel + "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Collections.Generic;
    using System.Text;
    using Base;

    public class RunScriptFileOptions : OperationOptions
    {
        #region properties

        /// <summary>
        /// Gets or sets the name of the script file.
        /// </summary>
        /// <remarks>Mirilix.Q* does not perform error checking on script file. 
        /// Makes sure to set a valid js file name</remarks>
        /// <value>The name of the script file.</value>
        /// <example> file.js, images/file.js, ../js/file.js</example>
        public string ScriptFileName { get; set; }

        public List<string> Arguments { get; set; }


        #endregion


        /// <summary>
        /// The script name comes first, then each argument quoted in list order. A null or empty
        /// list yields only the quoted name.
        /// </summary>
        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append("\"" + ScriptFileName + "\"");

            if (Arguments != null && Arguments.Count > 0)
            {
                foreach (string Argument in Arguments)
                {
                    arrayBuilder.Append(",\"" + Argument + "\"");
                }
            }

            paramString = arrayBuilder.ToString(); ;

            return paramString;
        }
    }

}

using System;
using System.Linq;
using System.Text;
        using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    /// <summary>
    /// Holds the optional save settings for closing a document. Both start as null, and null means
    /// the argument is left out.
    /// </summary>
    public class CloseOptions : OperationOptions
    {
        public CloseOptions()
        {
            this.Save = null;
            this.SaveMode = null;
        }

        /// <summary>
        /// Indicates whether changes should be saved. 
        /// Optional, if Save parameter is not specified, it is assumed the save parameter 
        /// should be the value of the save parameter when the document was opened.
        /// </summary>
        private Boolean? save;
        public Boolean? Save { get { return save; } set { save = value; } }

        /// <summary>
        /// (Overwrite, Newer, AutoVersion, Prompt (default))
        /// </summary>
        private Nullable<Mirilix.Q.API.DataModel.Operations.ScriptTasks.SaveModeEnum> saveMode;
        public Nullable<Mirilix.Q.API.DataModel.Operations.ScriptTasks.SaveModeEnum> SaveMode { get { return saveMode; } set { saveMode = value; } }

        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            var save = this.Save;
            // With Save null the result is an empty string even when SaveMode is set, because
            // SaveMode can only follow Save in the list.
            if (save == null) return parameterSettings;

            StringBuilder options = new StringBuilder();
            if (this.Save != null)
            {
                // A bool prints as "True" or "False".
                options.Append(this.Save);
                if (this.SaveMode != null)
                {
                    // SaveMode goes out as its enum integer and only follows a Save value.
                    options.Append(", " + (int)this.SaveMode.Value);
                }
            }
            
            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Mirilix.Q.API.DataModel.Operations.Base;

    public class SaveOptions : OperationOptions
    {
        #region properties

        public string FileName { get; set; }

        public SaveModeEnum? SaveMode { get; set; }

        public OutputOptionEnum? OutputOption { get; set; }

        #endregion


        #region constructor


        public SaveOptions()
            : base()
        {
            FileName = null;
            SaveMode = null;
            OutputOption = null;
        }


        #endregion


        /// <summary>
        /// A null or empty FileName gives an empty string. SaveMode is added as its integer only
        /// when set. OutputOption is never written out and only decides which name is sent.
        /// </summary>
        public override string ToParamString()
        {
            string paramString = string.Empty;

            //Filename cannot be empty
            if (string.IsNullOrEmpty(FileName))
                return paramString;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append("\"" + CheckForFileOverwrite(FileName) + "\"");
            if (SaveMode.HasValue)
                arrayBuilder.Append("," + (int)SaveMode.Value);


            paramString = arrayBuilder.ToString();

            return paramString;
        }

        /// <summary>
        /// The name stays unchanged when the file does not exist or OutputOption is null. Overwrite
        /// also keeps it, AppendNumber renames it, and Fail throws.
        /// </summary>
        private string CheckForFileOverwrite(string FileName)
        {
            //checking for file exists    
            if (File.Exists(FileName) && OutputOption == null)
                return FileName;
            
            //checking if the output option exists
            else if (!File.Exists(FileName) || OutputOption == null)
                return FileName;

            if (OutputOption.Equals(OutputOptionEnum.Overwrite))
            {
                return FileName;
            }
            else if (OutputOption.Equals(OutputOptionEnum.AppendNumber))
            {
                return Modify(FileName);
            }
            else if (OutputOption.Equals(OutputOptionEnum.Fail))
            {
                throw new WillNotOverwriteFileException();
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits the path at the last backslash and the last dot, so both must be present. For
        /// C:\docs\a.pdf the folder is C:\docs, the base is \a and the extension is .pdf.
        /// </summary>
        private string Modify(string FileName)
        {
            string actualPath = FileName.Remove(FileName.LastIndexOf('\\'));

            string extn = FileName.Substring(FileName.LastIndexOf('.'));

            string modifiedFileName = FileName.Substring(FileName.LastIndexOf('\\'));
            modifiedFileName = modifiedFileName.Remove(modifiedFileName.LastIndexOf('.'));

            // Of every file in the folder whose full path contains the base name, the one with the
            // highest number suffix is the one the name is picked from.
            String matchingFileName = System.IO.Directory.GetFiles(actualPath).Where(n => n.Contains(modifiedFileName))
                .OrderBy(n => Convert.ToInt32(GetFilename(n).Trim('_'))).Last();

            modifiedFileName += GetFilename(matchingFileName);

            return actualPath + modifiedFileName + extn;
        }

        /// <summary>
        /// Exactly one regex match gives that match plus one, wrapped in underscores. Any other
        /// count gives "_1_". For \a.pdf there are no digits, so the result is C:\docs\a_1_.pdf.
        /// </summary>
        private string GetFilename(string path)
        {
            String tempFile = path.Substring(path.LastIndexOf('\\'));

            //regex to extract the last number from which we can calc the next file name
            string rgx = "_(\\d+)_\\.[^.]*$";

            //Create the regex object
            Regex r = new Regex(rgx);

            //Match the regex pattern in file name
            MatchCollection mc = r.Matches(tempFile);

            //File with a number suffix eg test_1_.txt has only one match
            if (mc.Count == 1)
            {
                //incrementing the file index by 1 and appending to file name
                return "_" + (Convert.ToInt32(mc[0].Groups[1].Value) + 1) + "_";
            }
            else
            {
                return "_1_";
            }
        }
        
    }
}

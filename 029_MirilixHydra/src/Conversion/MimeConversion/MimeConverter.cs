using System;
using System.Collections;
using System.Collections.Specialized;
using Mirilix.Hydra.Plugins;


namespace Mirilix.Hydra.Conversion.MimeConversion
{
    /// <summary>
    /// Chain step that produces pdf; all work happens in PostConvert, while PreConvert only stores
    /// its arguments.
    /// </summary>
    internal class MimeConverter : IConverter
    {
        #region data memnebrs
        private const string converterName = "UNREADABLE_CONVERTER_NAME";
        private string inputFileName;
        private string outputFileName;
        private IJob job;
        private int subJobIndex;
        #endregion

        #region constructor/destructor
        #endregion

        #region IConverterInterface Members

        public string ClassName
        {
            get { return converterName; }
        }

        public bool SupportsInputType(string type)
        {
            return MimeInternals.Instance.SupportsInputType(type);
        }

        public bool SupportsOutputType(string type)
        {
            return MimeInternals.Instance.SupportsOutputType(type);
        }

        public ArrayList InputTypes()
        {
            // Returns null rather than a list, so input support is only known through
            // SupportsInputType.
            return null;
        }

        public ArrayList OutputTypes()
        {
            return new ArrayList(new string[] { "pdf" });
        }

        public void Dispose()
        {
            // Disposes the shared FilePrinter, not anything owned by this instance.
            FilePrinter.Dispose();
        }

        public StringCollection Convert(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {
            StringCollection sc = new StringCollection();
            // Null, not an empty collection, signals failure to the caller.
            if (MimeInternals.Instance.Convert(inputFileName, outputFileName, j, subJobIndex) == true)
            {
                sc.Add(outputFileName);
                return sc;
            }
            else
                return null;
        }

        public StringCollection Convert(StringCollection inputFileNames, string outputFileName, IJob job, int subJobIndex)
        {
            throw new NotImplementedException();
        }

        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            this.inputFileName = inputFileName;
            this.outputFileName = outputFileName;
            this.job = job;
            this.subJobIndex = subJobIndex;
            return true;
        }

        public bool DoConvert()
        {
            return true;
        }

        public StringCollection PostConvert()
        {
            return Convert(this.inputFileName, this.outputFileName, this.job, this.subJobIndex);
        }

        public string Get(string variable)
        {
            return null;
        }

        public bool Set(string variable, string value)
        {
            return false;
        }

        public string Name
        {
            get { return converterName; }
        }
        #endregion
    }
}

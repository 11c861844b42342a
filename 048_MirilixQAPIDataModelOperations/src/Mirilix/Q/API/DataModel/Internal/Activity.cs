using System;

namespace Mirilix.Q.API.DataModel.Internal
{
	/// <summary>
	/// The activity is the XML object sent to the server to tell the server what type of work to do.
	/// </summary>
    public class Activity
    {
        /// <summary>
        /// Holds the activity name sent to the server; CreateActivity copies it from the task's
        /// Type, or uses a fixed name for script tasks.
        /// </summary>
        private string _type;
        /// <summary>
        /// The type of operation, or per the server spec, the Activity. E.G Convert.Auto
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Stays null when the task has no options; ConversionTask only fills it from
        /// ConversionOptions.ToParamString().
        /// </summary>
        private string _body;
        /// <summary>
        /// Body is used to encode additional arguments into a comma delimited list which can then passed to the endpoint
        /// </summary>
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }
		private string _inputPath;
		/// <summary>
		/// Root folder where files are located
		/// </summary>
		public string InputPath
		{
			get { return _inputPath; }
			set { _inputPath = value; }
		}

		private string _resourcePath;
		/// <summary>
		/// A resource path is only used in instances where you have a cutom commands file to run. This would be placed in the root of the resource path.
		/// </summary>
		public string ResourcePath
		{
			get { return _resourcePath; }
			set { _resourcePath = value; }
		}

		/// <summary>
		/// ConversionTask always puts exactly one entry here, the bare file name without its
		/// folder.
		/// </summary>
		private string[] _input;
		/// <summary>
		/// All input files relative to the root path
		/// </summary>
		public string[] Input
		{
			get { return _input; }
			set { _input = value; }
		}

		private string[] _resource;
		/// <summary>
		/// No files are sent as resource, so this value should never be used.
		/// </summary>
		public string[] Resource
		{
			get { return _resource; }
			set { _resource = value; }
		}

		/// <summary>
		/// Holds only the folder part of the task's output path, and stays null when no output path
		/// is given.
		/// </summary>
		private string _outputPath;
		/// <summary>
		/// The location where to output the outcome of the request
		/// </summary>
		public string OutputPath
		{
			get { return _outputPath; }
			set { _outputPath = value; }
		}

        /// <summary>
        /// Holds only the file name part, so OutputPath and Output together rebuild the full output
        /// path.
        /// </summary>
        private string _output;
		/// <summary>
		/// The name and location of the output file relative to the base path that was sent.
		/// </summary>
        public string Output
        {
            get { return _output; }
            set { _output = value; }
        }

	}
}

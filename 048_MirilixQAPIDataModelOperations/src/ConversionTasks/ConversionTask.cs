using System;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Internal;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ConversionTasks
{
	#region ConversionTask Classes

	/// <summary>
	/// A Conversion task to a QDocument.
	/// </summary>
	public class ConversionTask : QTask
	{
		#region Properties

		private string _type;
		/// <summary>
		/// The Type of conversion comes from the Enum.  See <see cref="Mirilix.DataModel.ConversionTaskType" >
		/// Task Type</see>
		/// </summary>
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

		private string _inputFilePath;
		/// <summary>
		/// Full file path to the INPUT document
		/// </summary>
		public string InputFilePath
		{
			get { return _inputFilePath; }
			set { _inputFilePath = value; }
		}
		private string _outputFilePath;
		/// <summary>
		/// Full file path to the Output location of where the file needs to go.
		/// </summary>
		public string OutputFilePath
		{
			get { return _outputFilePath; }
			set { _outputFilePath = value; }
		}

		private OperationOptions _conversionOptions;
		/// <summary>
		/// Conversion Options for the conversion.  Every conversion task has a different set of Options.  A User 
		/// can provide custom Options or Null.
		/// </summary>
		public OperationOptions ConversionOptions
		{
			get { return _conversionOptions; }
			set { _conversionOptions = value; }
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public ConversionTask()
		{
		}

		/// <summary>
		/// Will Create an Activity that represents the task.
		/// This is how SDK determines what work the server needs to do.
		/// </summary>
		/// <returns>The Activity to send to the server</returns>
		public override Internal.Activity CreateActivity()
		{
			Internal.Activity activity = new Internal.Activity { Type = this.Type };

			// Splits the full path, for example C:\in\a.ps becomes Input ["a.ps"] and InputPath
			// "C:\in".
			activity.Input = new string[] { System.IO.Path.GetFileName(InputFilePath) };
			activity.InputPath = System.IO.Path.GetDirectoryName(InputFilePath);

            // Without an output path, OutputPath and Output are left null on the activity.
            if (!string.IsNullOrEmpty(OutputFilePath))
            {
                activity.OutputPath = System.IO.Path.GetDirectoryName(OutputFilePath);
                activity.Output = System.IO.Path.GetFileName(OutputFilePath);
            }

			// Null options leave Body null instead of an empty string.
			if (ConversionOptions != null)
			{
				activity.Body = ConversionOptions.ToParamString();
			}

			return activity;
		}
	}
	#endregion

	#region ConversionScriptTask Classes
	public class ConversionScriptTask : ConversionTask
	{
		private string _command;
		/// <summary>
		/// A command script file
		/// </summary>
		public string Command
		{
			get { return _command; }
			set { _command = value; }
		}
		public ConversionScriptTask()
			: base()
		{
			Type = "";
			InputFilePath = "";
			OutputFilePath = "";
			// Copies ConversionOptions as it is at construction, so later changes to
			// ConversionOptions do not reach Options.
			Options = ConversionOptions;
		}
		#region Public Methods

		public override Internal.Activity CreateActivity()
		{
			// Only Type and Body are set; the path properties of the task are not carried into
			// this activity.
			Activity activity = new Activity()
			{
				Type = "Convert.Script",
				Body = CreateBody()
			};

			return activity;
		}

		/// <summary>
		/// The body has the form "command,params," with a trailing comma, for example
		/// "run.cmd,{...},".
		/// </summary>
		protected string CreateBody()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(this.Command + ",");
			sb.Append((this.ConversionOptions ?? this.Options).ToParamString());
			sb.Append(",");

			return sb.ToString();
		}
		#endregion
	}
	#endregion
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Converters
{
	/// <summary>
	/// Handlers receive the whole job and reach individual inputs through its SubJobs list.
	/// </summary>
	public delegate void ConversionJobEventHandler(IJob job);

    /// <summary>
    /// The IConverter interface is one of the two main application interfaces for a converter project. 
    /// This interface must be extensions by a class to be registered as a converter.  
    /// A project that extends the IConverter interface is known as a "Converter" and must also have a 
    /// configure worker with a DLL extension.
    /// </summary>
    public interface IConverter : IDisposable
	{
        // C: Converter methods
        /// <summary>
        /// Retrieves a list of the output types of files supported by the converter.  This is used to filter and help configure job advisors routing designs.
        /// </summary>
        /// <returns>A list of file extensions, ex. ..pdf, .tif, .doc</returns>
        List<string> OutputTypes();

        /// <summary>
        /// Retrieves a list of the input types of files supported by the converter.  This is used to filter and help configure job advisors routing designs.
        /// </summary>
        /// <returns>A list of file extensions, ex. ..ps, .xps, oxps</returns>
        List<string> InputTypes();

        /// <summary>
        /// You can use this method if you want to verify if the specific converter supports the requested output file extension ot type without creating an instance of the converter table.
        /// </summary>
        /// <param name="type">The file extension to check if the converter supports converting that media type</param>
        /// <returns>true if the output file extension is supported</returns>
        bool SupportsOutputType(string type);

        /// <summary>
        /// You can use this method if you want to verify if the instance of the converter supports the requested input file extension.  
        /// Useful for the Local Converter if it does not support converting a particular file type then an alternate converter must be used.
        /// </summary>
        /// <param name="type">The file extension to check if the converter supports converting that media type</param>
        /// <returns>true is the input file extension is supported</returns>
        bool SupportsInputType(string type);

        // R: Required methods

        /// <summary>
        /// The main conversion method; Takes the input file name, and output file name defined by the subJob and job objects to convert a file.
        /// This is useful if the Converter supports converting a single file, but called multiple times with the same job subjob when multiple
        /// files are requested.
        /// </summary>
        /// <param name="inputFileName">The input file name to convert from, found in the subJob object</param>
        /// <param name="outputFileName">The output file name to convert to, found in the job object.</param>
        /// <param name="job">The main BBC job object that contains the current job information of sent settings of the converter</param>
        /// <param name="subJobIndex">The index into the job object's sub jobs collection that created this converter, the converter can request
        /// the subJob object that requested this conversion from the job object.</param>
        /// <returns>A list of messages returned from the converter to BBC</returns>
        List<string> Convert(string inputFileName, string outputFileName, IJob job, int subJobIndex);

        /// <summary>
        /// The main conversion method; Takes the list of input file names, and output file name defined by the subJob and job objects to 
        /// convert a conjoined business card file.  This is useful if the Converter supports converting a business card with the front and back
        /// files, but will not support a plain business card unless it is a business card.  If this IConverter is selected when a conversion is
        /// requested then files split along the business card conjoined page boundary as defined.  Will be called by the BBC even if there
        /// is only one filename in the list of input file names.
        /// </summary>
        /// <param name="inputFileNames">The input file names to convert from, found in the subJobs object</param>
        /// <param name="outputFileName">The output file name to convert to, found in the job object.</param>
        /// <param name="job">The main BBC job object that contains the current job information of sent settings of the converter</param>
        /// <param name="subJobIndex">The index into the job object's sub jobs collection that created this converter, the converter can request
        /// the subJob object that requested this conversion from the job object.</param>
        /// <returns>A list of messages returned form the converter back to BBC</returns>
        List<string> Convert(List<string> inputFileNames, string outputFileName, IJob job, int subJobIndex);

        /// <summary>
        /// The pre-conversion method allows a converter to initialize itself to a ready state.
        /// </summary>
        /// <param name="inputFileName">The input file names to convert from, found in the subJobs object</param>
        /// <param name="outputFileName">The output file names to convert to, found in the job object.</param>
        /// <param name="job">The main BBC job object that contains the current job information of sent settings of the converter</param>
        /// <param name="subJobIndex">The index into the job object's sub jobs collection that created this converter, the converter can request
        /// the subJob object that requested this conversion from the job object.</param>
        /// <returns>True if the pre-conversion succeeded</returns>
		bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex);

        /// <summary>
        /// The conversion method allowing a converter to start the actual conversion.
        /// </summary>
        /// <returns>True if the conversion succeeded</returns>
        bool DoConvert();
    
        // E: Extension points

        /// <summary>
        /// Is used to perform any post conversion functions allowing a converter to place any existing messages 
        /// into a list and return the list to BBC.
        /// </summary>
        /// <returns>A list of messages returned by the converter to BBC</returns>
		List<string> PostConvert();

        /// <summary>
        /// The Get method is used by BBC to request that a converter get a converter specific variable. For example if a converter has 
        /// specific output options then BBC would use this method to retrieve those options to reflect in various valueEdit boxes.
        /// </summary>
        /// <param name="variable">The variable name the converter should retrieve the value for</param>
        /// <returns>The value of the variable</returns>
        string Get(string variable);

        /// <summary>
        /// The Set method is used by BBC to request that a converter set a converter specific variable.  For example if a converter has
        /// a drop down list of file save versions a converter can transform the human language option of the drop down into a product
        /// specific int and BBC can set that int in the converter.
        /// </summary>
        /// <param name="variable">The variable name to set the to within the converter</param>
        /// <param name="value">The value to set the variable to</param>
        /// <returns>True if the variable was successfully set</returns>
        bool Set(string variable, string value);

        /// <summary>
        /// The UpdatePluginSettings is called while interpreting the jobOptions and allows the converter to 
        /// make any specific and necessary changes to the jobOptions based on the state of the machine
        /// running the converter worker requested by the AddConverter method.
        /// </summary>
        bool UpdatePluginSettings();

        /// <summary>
        /// The name of the converter.  This value will show up during configuration of jobs and advisors as a converter is selected.
        /// </summary>
        string Name { get; }
		/// <summary>
		/// Separate from Name, which is the text shown when a converter is selected during
		/// configuration.
		/// </summary>
		string ClassName { get; }
	}
}

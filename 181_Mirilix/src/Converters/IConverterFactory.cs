using System;
using System.Collections.Generic;

using Mirilix.Configuration;

namespace Mirilix.Converters
{
    /// <summary>
    /// Converter factories are loaded by BBC's at run time and registered with each parsing worker.
    /// Registered converters are used to inform the parsing worker what input media it can interpret and
    /// what format of output it can generate.  Used in routing advisor configuration and job failure advisor configuration,
    /// and job options interpretation.
    /// </summary>
    public interface IConverterFactory : IConfigurable, IFactory
    {
        /// <summary>
        /// A string containing the localized name of a converter or why a job should be created or run.  Used for routing advisors,
        /// failure advisors and scheduled jobs in their localized string form.  Shown in the UI.  English example: "Revu 10.7 PDF"
        /// </summary>
        string Name { get; }
        /// <summary>
        /// A string containing the unlocalized static name of a converter.  Used for database conversion object records and 
        /// converter selection logic.  English and localized example: "Converter_PDF"
        /// </summary>
        string ProductName { get; }
        /// <summary>
        /// The priority of the converter factory - used to select which converter should be tried first if multiple
        /// converters advertise that is converts the same format.  Such as that two converters can produce PDF's 
        /// but one software packages fonts are better interpreted via the converters graphics output.  Higher numbers
        /// have higher priority.
        /// </summary>
        int Priority { get; }
        /// <summary>
        /// Implemented by Converters that watch their underlying converter to complete the job.  So that if the underlying
        /// converter times out the converter can interact with BBC to notify a timeout has occurred.
        /// </summary>
        int ConvertTimeout { get; set; }
        /// <summary>
        /// The factory pattern call to instantiate a converter interface.  Called by the worker after a 
        /// worker is started by BBC and the converter needs to be used to convert a job.
        /// </summary>
        /// <returns>The interface to IConveter instantiated by the factory</returns>
        IConverter CreateConverter();
        /// <summary>
        /// Allows verification of the support of the output type without creating a converter.
        /// </summary>
        /// <param name="type">The file extension to check if the converter supports converting that media type</param>
        /// <returns>true if the output file extension is supported</returns>
        bool SupportsOutputType(string type);
        /// <summary>
        /// Allows verification of the support of the input type without creating a converter.
        /// </summary>
        /// <param name="type">The file extension to check if the converter supports converting that media type</param>
        /// <returns>true is the input file extension is supported</returns>
        bool SupportsInputType(string type);
        /// <summary>
        /// Retrieves the input types supported without creating a converter.
        /// </summary>
        /// <returns>A list of file extensions, ex. ..ps, .xps, oxps</returns>
        List<string> InputTypes();
        /// <summary>
        /// Retrieves the output types supported without creating a converter.
        /// </summary>
        /// <returns>A list of file extensions, ex. ..pdf, .tif, .doc</returns>
        List<string> OutputTypes();
    }
}

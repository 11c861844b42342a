/*
 * Contract for a converter that lists and tests the file types it reads and writes, converts one
 * or several input files to an output name for a job and sub-job index and returns a
 * StringCollection, and exposes named string settings through Get and Set. Besides the single
 * Convert calls, it offers conversion as separate PreConvert, DoConvert and PostConvert steps.
 */
using System;
using Mirilix.Hydra;
using System.Collections.Specialized;
using System.Collections;

namespace Mirilix.Hydra.Conversion
{
	public delegate void ConversionJobEventHandler(IJob job);

	public interface IConverter
	{
		ArrayList OutputTypes();
		ArrayList InputTypes();
		bool SupportsOutputType(string type);
		bool SupportsInputType(string type);

		void Dispose();

		StringCollection Convert(string inputFileName, 
		                         string outputFileName, 
								 IJob job,
								 int subJobIndex);

		StringCollection Convert(StringCollection inputFileNames, 
								 string outputFileName, 
								 IJob job,
								 int subJobIndex);

		bool PreConvert(string inputFileName, 
						string outputFileName, 
						IJob job, 
						int subJobIndex);

		bool DoConvert();

		StringCollection PostConvert();

		string Get(string variable);
		bool Set(string variable, string value);

		string Name{ get;}
		string ClassName{ get;}
	}
}

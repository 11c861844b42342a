/*
 * Specializes BBService with a converter factory for DWF, a fixed non-volatile flag and an empty
 * option list, then starts the service from Main.
 */
using System.ServiceProcess;
using AllaLio;
using Mirilix.Converters;

namespace BBServiceDWF
{
	class BBServiceDWF : BBService
	{
		
		public override bool IsVolatile { get { return false; } }
		
		/// <summary>
		/// Ignores the options reader and returns a new factory on every call.
		/// </summary>
		public override IConverterFactory GetConverterFactory(OptionsReader or)
		{
			return new DWFConverterFactory();
		}
		
		/// <summary>
		/// A new empty array on each access, so there are no options to read.
		/// </summary>
		protected override string[] Options { get { return new string[] { }; } }
		
		public static void Main(string[] args)
		{
			// Create the service and Run it.
			BBServiceDWF serviceDWF = new BBServiceDWF();
			serviceDWF.Run(args);
		}
	}
}

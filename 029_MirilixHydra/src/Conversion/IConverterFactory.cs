/*
 * Contract for a configurable source of IConverter instances that states a priority, a well-known
 * flag and the input and output types it handles.
 */
using Mirilix.Hydra.Configuration;
using System.Collections;

namespace Mirilix.Hydra.Conversion
{
	public interface IConverterFactory : IConfigurable
	{
		int Priority{ get;}

		IConverter CreateConverter();
		bool IsWellKnown{ get;}

		bool SupportsOutputType(string type);
		bool SupportsInputType(string type);

		ArrayList InputTypes();
		ArrayList OutputTypes();

		void Dispose();
	}
}

using System.Collections;

namespace Mirilix.Hydra.Conversion.MimeConversion
{
	/// <summary>
	/// Factory to create mime converters to be called from the Spooling Processor.
	/// </summary>
	public class MimeConverterFactory : IConverterFactory, Mirilix.Hydra.Configuration.IConfigurable, Mirilix.Hydra.Collections.Graph.IVolatileEdge
	{
        /// <summary>
        /// The factory reports this fixed priority value to its callers.
        /// </summary>
        public int Priority
        {
            // The value never changes at run time.
            get { return 255; } // Lowest priority
        }

        /// <summary>
        /// Nothing is set up here. The shared state lives in the static mimeInternals field.
        /// </summary>
        public MimeConverterFactory()
		{
		}

		/// <summary>
		/// One shared instance serves every factory, so all factories give the same answers to the
		/// type queries.
		/// </summary>
		static MimeInternals mimeInternals = MimeInternals.Instance;

		/// <summary>
		/// Call when done with converter factory.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Create a mime converter.
		/// </summary>
		/// <returns>A converter that implements IConvert.</returns>
		public IConverter CreateConverter()
		{
			// Every call returns a new converter, so callers do not share converter state.
			return new MimeConverter();
		}

		/// <summary>
        /// Whether the mime conversion supports the given input type.
		/// </summary>
		/// <param name="type">The input type.</param>
		/// <returns>That the converter supports the type.</returns>
		public bool SupportsInputType( string type )
		{
			// Answered by the shared MimeInternals instance.
			return mimeInternals.SupportsInputType(type);
		}

		/// <summary>
		/// Answered by the shared MimeInternals instance.
		/// </summary>
		public bool SupportsOutputType( string type )
		{
			return mimeInternals.SupportsOutputType(type);
		}

		/// <summary>
		/// This is not a known, supported conversion.
		/// </summary>
		public bool IsWellKnown
		{
			// Always false for this factory.
			get { return false; }
		}
        
        /// <summary>
		/// Not Implemented.
		/// </summary>
		public ArrayList InputTypes() { return null; }

		/// <summary>
		/// The single output type of this converter.
		/// </summary>
		public ArrayList OutputTypes() { return new ArrayList(new string[]{"EMAIL"}); }

		/// <summary>
		/// Will be null - no errors.
		/// </summary>
		public string LastError
		{
			// Always null, since this factory records no errors.
			get { return null; }
		}

		/// <summary>
		/// Configuration - no options are needed for this converter
		/// </summary>
		/// <param name="iConfig"></param>
		/// <returns></returns>
		public bool Configure( Mirilix.Hydra.Configuration.IConfiguration iConfig )
		{
			// Accepts any configuration and ignores it, so configuration never fails here.
			return true;
		}

		/// <summary>
		/// As a graph edge, this factory can start a path at any input type it supports.
		/// </summary>
		public bool IsStartNode( string name )
		{
			return SupportsInputType(name);
		}

		/// <summary>
		/// As a graph edge, this factory can end a path at any output type it supports.
		/// </summary>
		public bool IsEndNode( string name )
		{
			return SupportsOutputType(name);
		}

		/// <summary>
		/// A fixed cost of 5 that is used when weighing this edge against others.
		/// </summary>
		public int Weight
		{
			get { return 5; }
		}
	}
}

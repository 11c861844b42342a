namespace DradeZa.Dependencies
{
    /// <summary>
    /// Process-wide holder for the active factories. Both stay null until Create or
    /// CreateInternalFactory runs, and a later call replaces the earlier factory.
    /// </summary>
    public  static class PDFFactory
    {
        public static IPDFFactory Worker { get; private set; }
        internal static ICoreInternalFactory Internal { get; private set; }

        public static void Create(IPDFFactory pFactory)
        {
            Worker = pFactory;
        }

        internal static void CreateInternalFactory(ICoreInternalFactory pFactory)
        {
            Internal = pFactory;
        }

        /// <summary>
        /// Clears the Worker & Internal fields so that we do not accidentally
        /// run into a situation where some libraries have access while others (oSP)
        /// don't since x.dll lib  could be holding onto a reference when only
        /// core-pdf.dll & pdftools.dll references the factories.  generally mean we should
        /// change how we are working here, but too deep right now.
        /// </summary>
        public static void Reset()
        {
            // After Reset, code that reads Worker or Internal gets null until a factory is set
            // again.
            Worker = null;
            Internal = null;
        }

    }
}

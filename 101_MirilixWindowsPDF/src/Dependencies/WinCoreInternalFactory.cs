using System;
using DradeZa.Dependencies;

namespace Mirilix.Windows.PDF.Dependencies
{
    /// <summary>
    /// A factory that produces classes for use by the Core .DLL.
    /// </summary>
    internal class WinCoreInternalFactory : CoreInternalFactory
    {
        /// <summary>
        /// Created on first request and then shared. Lazy's default mode makes that first creation
        /// thread-safe.
        /// </summary>
        private readonly Lazy<WinColorSpaceFactory> m_ColorSpaceFactory;

        /// <inheritdoc />
        public override IColorspaceFactory GetColorSpaceFactory() { return m_ColorSpaceFactory.Value; }

        public WinCoreInternalFactory() : base()
        {
            // Only the creation delegate is stored here. No colour space factory exists until
            // GetColorSpaceFactory is first called.
            m_ColorSpaceFactory = new Lazy<WinColorSpaceFactory>(() => new WinColorSpaceFactory());
        }
    }
}   // namespace Mirilix.Windows.PDF.Dependencies

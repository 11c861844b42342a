/*
 * Native document for the version-17 plugin; the only thing it changes from its base is creating
 * an AcadPageSetup17 for page setup.
 */
namespace Mirilix.MilaVan
{
    public class AcadNativeDoc17 : AcadNativeDoc
    {
        #region Constructors

        public AcadNativeDoc17(SDK.APlugin pPlugin) : base(pPlugin)
        {
        }

        #endregion

        #region Overrides

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup17();
        }

        #endregion
    }
}

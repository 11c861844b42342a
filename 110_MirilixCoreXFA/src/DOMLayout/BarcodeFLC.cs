namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;

    /**
     * @brief 
     *     this impl will only do minimal sizing, the drawing and caption logic and all of
     *     that will be handled via static impl functions and things defined in shared libraries
     */
    internal class BarcodeFLC : FieldLayoutContent
    {
        public BarcodeFLC(Field pBarcode) : base(pBarcode)
        {
        }
    }
}

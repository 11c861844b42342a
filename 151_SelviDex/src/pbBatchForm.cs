/*
 * Selects between two batch forms: the existing one or Redux.
 */
namespace SelviDex
{
    public enum pbBatchForm
    {
        pbExisting,
        pbRedux
    }
}

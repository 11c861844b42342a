/*
 * A coverage table that can check itself and map a glyph ID to an index.
 */
namespace Mirilix.TrueType.Table
{
    interface IOTCoverage
    {
        bool ValidateCoverage();
        int GetGIDindex(int pGID);
    }
}

// Written for the build: CFFStringIndex stands nowhere in the tree (033's old CFF code names it
// but does not declare it). Type1Font's CFF writer reads only NSTDSTRINGS: the CFF String INDEX
// numbers its SIDs after the 391 standard strings (SIDs 0..390, Adobe TN #5176, Appendix A).
namespace Mirilix.Fonts.Type1.CFF
{
    internal class CFFStringIndex
    {
        public const int NSTDSTRINGS = 391;
    }
}

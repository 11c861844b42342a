/*
 * Pairs each of five product tokens with a list of version numbers through
 * ProductVersionIsMemberOf, and accepts a user agent when any one of those checks passes, as
 * RequireAny decides.
 */
namespace Mirilix.Studio.Data.Core
{
    class StudioCloudUserAgentValidator : RequireAny
    {
        public StudioCloudUserAgentValidator()
            : base(new IUserAgentValidator[] {
                new ProductVersionIsMemberOf(StudioUserAgentParser.SteelheadVersioningTokenToken, new[]{ 8, 9, 10 }),
                new ProductVersionIsMemberOf(StudioUserAgentParser.DreamCatcherVersioningTokenToken, new[]{ 8, 9, 10 }),
                new ProductVersionIsMemberOf(StudioUserAgentParser.SteelheadCompatVersioningTokenToken, new[]{ 1 }),
                new ProductVersionIsMemberOf(StudioUserAgentParser.DreamCatcherCompatVersioningTokenToken, new[]{ 1 }),
                new ProductVersionIsMemberOf(StudioUserAgentParser.LightsaberVersioningTokenToken, new[]{ 1, 2 })
            })
        {
        }
    }
}

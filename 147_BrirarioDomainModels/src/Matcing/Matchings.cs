/*
 * Wraps a list of Matching objects, and the constructor stores the list reference as given, null
 * included.
 */
using Brirario.DomainModels.Matcing;
using System.Collections.Generic;

namespace Brirario.DomainModels.Matcing
{
    public class Matchings
    {
        public List<Matching> MatchingPairs { get; set; }

        public Matchings(List<Matching> matchingPairs)
        {
            MatchingPairs = matchingPairs;
        }
    }
}

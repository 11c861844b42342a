/*
 * Holds one set of annotations so that it can be compared with another set for the same members,
 * in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Interface;
using DradeZa.Annotations;

namespace Mirilix.Core.PDF.Adapter.Models
{
    public class ActiveAnnotations : IActiveAnnotations
    {
        private readonly List<Annotation> _activeAnnotations;

        public ActiveAnnotations(List<Annotation> activeAnnotations)
        {
            _activeAnnotations = activeAnnotations;
        }

        public bool HasAny => _activeAnnotations.Any();

        public bool Matches(IActiveAnnotations other)
        {
            var otherCast = other as ActiveAnnotations;
            if (otherCast == null)
                return false;

            // Two sets match when their counts are equal and every item here is found in the other
            // through Contains, which uses Annotation's equality. Order does not matter, and
            // duplicates are not tallied. For example, {A, A, B} and {A, B, B} both have count 3,
            // and each item of the first is present in the second, so they match. Any
            // IActiveAnnotations that is not an ActiveAnnotations returns false before any
            // comparison.
            return _activeAnnotations.Count == otherCast._activeAnnotations.Count
                   && _activeAnnotations.All(ann => otherCast._activeAnnotations.Contains(ann));
        }
    }
}

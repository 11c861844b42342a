using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mirilix.XFA.DOMRoots
{
    /// <summary>
    /// Typed collection of child DOM elements.
    /// </summary>
    /// <typeparam name="T">The element type.</typeparam>
    internal class Children<T> : Collection<T> where T : DOMElement
    {
        #region Constructors

        public Children ()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Children{T}" /> class from the given elements.
        /// </summary>
        /// <param name="elems">The elements; each one must be of type <typeparamref name="T"/>.</param>
        /// <exception cref="InvalidOperationException">If an element is not of type <typeparamref name="T"/>.</exception>
        public Children (IEnumerable<DOMElement> elems)
        {
            // Each incoming element is cast to T; the first one that fails aborts the whole
            // construction.
            T typedElement;

            foreach (DOMElement element in elems)
            {
                typedElement = element as T;

                if (typedElement == null)
                {
                    // Elements already added before the mismatch are discarded along with the
                    // partly built collection.
                    throw new InvalidOperationException();
                }

                base.Add (typedElement);
            }
        }

        #endregion
    }
}

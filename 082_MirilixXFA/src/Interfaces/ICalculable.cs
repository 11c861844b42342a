/*
 * Internal contract pairing a Calculate element, read through Calculation, with a Calculate method
 * that returns nothing.
 */
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.Interfaces
{
    interface ICalculable
    {
        Calculate Calculation { get; }

        void Calculate();
    }
}

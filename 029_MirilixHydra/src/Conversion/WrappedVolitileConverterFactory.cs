/*
 * Adds to the guarded factory wrapper the volatile-edge members used by the graph search, with the
 * same rule: a failing call removes the factory through ConverterListenerService.RemoveConverter
 * and returns false, or -1 for Weight.
 */
using System;
using Mirilix.Configuration;

using Mirilix.Converters;

namespace Mirilix.Hydra.Conversion
{
    [Serializable()]
    class WrappedVolitileConverterFactory : WrappedConverterFactory, IVolatileEdge
    {
        #region --- IVolitileEdge implementation ---

        private IVolatileEdge ive;

        public WrappedVolitileConverterFactory(IConverterFactory icf)
            : base(icf)
        {
            // The cast throws InvalidCastException unless the factory also implements
            // IVolatileEdge, so only such factories can be wrapped here.
            ive = (IVolatileEdge)icf;
        }

        public int Weight
        {
            get
            {
                try
                {
                    return ive.Weight;
                }
                catch (Exception)
                {
                    ConverterListenerService.RemoveConverter(this);
                    return -1;
                }
            }
        }

        public bool IsStartNode(string name)
        {
            try
            {
                return ive.IsStartNode(name);
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                // Because it answers false, a failing factory matches no start or end node and so
                // adds no edge to a search.
                return false;
            }
        }

        public bool IsEndNode(string name)
        {
            try
            {
                return ive.IsEndNode(name);
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                return false;
            }
        }

        #endregion
    }
}

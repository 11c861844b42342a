namespace Mirilix.Hydra.Collections
{
    /// <summary>
    /// Pair class.
    /// </summary>
    /// <typeparam name="Ta">
    /// A-type typeparameter this class is of. If specified type doesn't stand for a specified definition, will be invoked
    /// Compile-time error.
    /// </typeparam>
    /// <typeparam name="Tb">
    /// B-type typeparameter this class is of. If specified type doesn't stand for a specified definition, will be invoked
    /// Compile-time error.
    /// </typeparam>
    public class Pair<Ta, Tb>
    {
        /// <summary>
        /// A attribute that store a data in a parameterized type.
        /// </summary>
        public Ta A;

        /// <summary>
        /// Another data attribute. It also store a data of parameterized type.
        /// </summary>
        public Tb B;

        /// <summary>
        /// Pair constructor requires a two parameters which fit the template class and are equal to 
        /// A and B attributes in this class.
        /// </summary>
        /// <param name="pA">
        /// A-type parameter that should be specified when constructor is called.
        /// </param>
        /// <param name="pB">
        /// B-type parameter that should be specified when constructor is called.
        /// </param>
        public Pair(Ta pA, Tb pB)
        {
            // Fields are public and mutable, so a holder such as an interval entry can be updated
            // in place and every reader of the same instance sees the new value.
            A = pA;
            B = pB;
        }
    }
}

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class representing a generic response that returns a value.
    /// </summary>
    public class BasicStudioResponse<T> : StudioResponse
    {
        /// <summary>
        /// Generic response carrying one value of type T; T may be a value type, so null is not the
        /// only empty case.
        /// </summary>
        public BasicStudioResponse(T value)
        {
            this.Value = value;
        }

        private T _value;

        /// <summary>
        /// Value returned with the response.
        /// </summary>
        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}

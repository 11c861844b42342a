namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// PrintRotationTypes
    /// </summary>
    public enum PrintRotationTypes
    {
        /// <summary>
        /// Zero degrees
        /// </summary>
        _0,
        /// <summary>
        /// 90 degrees
        /// </summary>
        _90,
        /// <summary>
        /// 180 degrees
        /// </summary>
        _180,
        /// <summary>
        /// 270 degrees
        /// </summary>
        _270,
        /// <summary>
        /// Auto-rotate 90
        /// </summary>
        Auto90,
        /// <summary>
        /// Auto-rotate 270
        /// </summary>
        Auto270
    }
}

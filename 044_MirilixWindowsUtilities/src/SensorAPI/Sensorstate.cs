/*
 * Sensor states are numeric codes from 0 through 5.
 */
namespace Mirilix.Windows.Utilities.SensorAPI
{
    internal enum SensorState
    {
        /// <summary>
        /// MIN and MAX share their values with READY and ERROR, so together they bound every state.
        /// </summary>
        SENSOR_STATE_MIN = 0,
        SENSOR_STATE_READY = 0,
        SENSOR_STATE_NOT_AVAILABLE = 1,
        SENSOR_STATE_NO_DATA = 2,
        SENSOR_STATE_INITIALIZING = 3,
        SENSOR_STATE_ACCESS_DENIED = 4,
        SENSOR_STATE_ERROR = 5,
        SENSOR_STATE_MAX = 5,
    }

}

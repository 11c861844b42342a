// The Windows Sensor API's SensorManager COM class (CLSID_SensorManager), which OrientationSensor
// creates under the name SensorManagerClass.
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.SensorAPI
{
    [ComImport, Guid("77A1C827-FCD2-4689-8915-9D613CC5FA3E")]
    internal class SensorManagerClass
    {
    }
}

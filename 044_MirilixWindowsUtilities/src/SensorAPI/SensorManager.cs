// The Windows Sensor API's SensorManager COM class (CLSID_SensorManager from sensorsapi.h), which
// OrientationSensor creates.
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("77A1C827-FCD2-4689-8915-9D613CC5FA3E")]
    internal class SensorManager
    {
    }
}

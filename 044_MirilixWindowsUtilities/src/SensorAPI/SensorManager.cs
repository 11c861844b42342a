// Written for the build: OrientationSensor creates the Windows Sensor API's SensorManager COM class,
// whose declaration stands nowhere in the tree (CLSID_SensorManager from sensorsapi.h).
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    [ComImport, Guid("77A1C827-FCD2-4689-8915-9D613CC5FA3E")]
    internal class SensorManager
    {
    }
}

// Written for the build: OrientationSensor creates the Windows Sensor API's SensorManager COM class
// under the name SensorManagerClass, which stands nowhere in the tree (CLSID_SensorManager).
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.SensorAPI
{
    [ComImport, Guid("77A1C827-FCD2-4689-8915-9D613CC5FA3E")]
    internal class SensorManagerClass
    {
    }
}

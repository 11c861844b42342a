/*
 * Connects a six-axis input device and its button pad at run time through reflection, without a
 * compile-time interop reference. Initialize finds the device's COM server in the registry and
 * loads its type library. It then converts the library into a dynamic assembly, creates the device
 * object and wires sensor and key events to private handlers. Connect and Disconnect switch the
 * device on and off once Initialize has succeeded. ReportSensor scales each motion sample by the
 * time since the last one and raises OnSensorInput. The key handlers forward button numbers to
 * OnButtonDown and OnButtonUp. Shutdown disconnects and releases the COM objects.
 */
using System;
using System.Diagnostics;
using Mirilix.Utilities.Interop;

namespace Mirilix.Framework.View.Input
{
    public class Input3D
    {
        #region ConverterStub class

        /// <summary>
        /// Sink needed by TypeLibConverter during import; import events are dropped and no assembly
        /// is supplied for referenced type libraries.
        /// </summary>
        private class ConverterStub : System.Runtime.InteropServices.ITypeLibImporterNotifySink
        {
            public void ReportEvent(System.Runtime.InteropServices.ImporterEventKind eventKind, int eventCode,
                                    string eventMsg)
            {
            }

            public System.Reflection.Assembly ResolveRef(object typeLib)
            {
                return null;
            }
        }

        #endregion // ConverterStub class

        #region Variables

        // Events for receiving sensor and button information
        public delegate void SensorDataHandler(double pX, double pY, double pZ, double pRX, double pRY, double pRZ);

        private SensorDataHandler m_OnSensorInput;
        /// <summary>
        /// Add and remove swap the delegate field with CompareExchange and retry if another thread
        /// changed it between the read and the swap, so subscriptions work without a lock.
        /// </summary>
        public event SensorDataHandler OnSensorInput
        {
            add
            {
                SensorDataHandler oOldValue;
                SensorDataHandler oCompare;
                do
                {
                    oOldValue = m_OnSensorInput;
                    oCompare = (SensorDataHandler) Delegate.Combine(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnSensorInput, oCompare, oOldValue));
            }
            remove
            {
                SensorDataHandler oOldValue;
                SensorDataHandler oCompare;
                do
                {
                    oOldValue = m_OnSensorInput;
                    oCompare = (SensorDataHandler)Delegate.Remove(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnSensorInput, oCompare, oOldValue));
            }
        }

        public delegate void ButtonHandler(int pButton);
        private ButtonHandler m_OnButtonDown;
        /// <summary>
        /// Same lock-free add and remove pattern as OnSensorInput; the handler gets the device's
        /// button number.
        /// </summary>
        public event ButtonHandler OnButtonDown
        {
            add
            {
                ButtonHandler oOldValue;
                ButtonHandler oCompare;
                do
                {
                    oOldValue = m_OnButtonDown;
                    oCompare = (ButtonHandler)Delegate.Combine(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnButtonDown, oCompare, oOldValue));
            }
            remove
            {
                ButtonHandler oOldValue;
                ButtonHandler oCompare;
                do
                {
                    oOldValue = m_OnButtonDown;
                    oCompare = (ButtonHandler)Delegate.Remove(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnButtonDown, oCompare, oOldValue));
            }
        }

        private ButtonHandler m_OnButtonUp;
        public event ButtonHandler OnButtonUp
        {
            add
            {
                ButtonHandler oOldValue;
                ButtonHandler oCompare;
                do
                {
                    oOldValue = m_OnButtonUp;
                    oCompare = (ButtonHandler)Delegate.Combine(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnButtonUp, oCompare, oOldValue));
            }
            remove
            {
                ButtonHandler oOldValue;
                ButtonHandler oCompare;
                do
                {
                    oOldValue = m_OnButtonUp;
                    oCompare = (ButtonHandler)Delegate.Remove(oOldValue, value);
                } while (oOldValue != System.Threading.Interlocked.CompareExchange(ref m_OnButtonUp, oCompare, oOldValue));
            }
        }

        // Timer
        private Stopwatch m_oTimer;

        // Dynamic assembly construction
        private System.Reflection.Emit.AssemblyBuilder m_oDynamicAssembly;

        // 3Dx Objects
        private Object m_oDevice;       // Device object
        private Object m_oSensor;       // Physical 3Dconnexion 3D sensor object
        private Object m_oKeyboard;     // Shortcut key pad/keyboard

        // Device specific constants
        private double m_nPeriod;

        // Sensor reporting delegate
        private System.Reflection.MethodInfo m_oTranslation;
        /// <summary>
        /// Getter MethodInfos are looked up once in SetupSensor so ReportSensor only has to invoke
        /// them on each sample.
        /// </summary>
        private System.Reflection.MethodInfo m_oRotation;
        private System.Reflection.MethodInfo m_oTransX;
        private System.Reflection.MethodInfo m_oTransY;
        private System.Reflection.MethodInfo m_oTransZ;
        private System.Reflection.MethodInfo m_oRotX;
        private System.Reflection.MethodInfo m_oRotY;
        private System.Reflection.MethodInfo m_oRotZ;
        private System.Reflection.MethodInfo m_oRotAngle;

        // Manages the connection status
        private bool m_bExists;
        /// <summary>
        /// m_bExists turns true only after Initialize builds the device, sensor, keyboard and event
        /// wiring; m_bConnected follows Connect and Disconnect.
        /// </summary>
        private bool m_bConnected;

        #endregion // Variables

        #region Construction / Destruction

        public Input3D()
        {
            m_oTimer = new Stopwatch();
            m_bExists = false;
            m_bConnected = false;
        }

        #endregion // Construction / Destruction

        #region Public Interface

        public bool Exists
        {
            get { return m_bExists; }
        }

        public bool Connected
        {
            get { return m_bConnected; }
        }

        public double Period
        {
            get { return m_nPeriod; }
        }

        /// <summary>
        /// Returns false, with both flags cleared, when the registry key is missing, the library
        /// fails to load or any step after creating the assembly throws.
        /// </summary>
        public bool Initialize()
        {
            Object p3DxController = null;

            // Determine if the device type library is registered
            m_bExists = false;
            m_bConnected = false;
            try
            {
                // The InprocServer32 key of the device's COM class holds the path of its server
                // DLL.
                Microsoft.Win32.RegistryKey oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Classes\\CLSID\\{82C5AB54-C92C-4D52-AAC5-27E25E22604C}\\InprocServer32", false);
                if (oRegKey == null)
                {
                    return false;
                }
                // Reads the key's default value. A missing value makes ToString throw, and the
                // catch returns false.
                String sDllPath = oRegKey.GetValue("").ToString();
                oRegKey.Close();
                // RegKind_None loads the type library without registering it.
                Oleaut32.LoadTypeLibEx(sDllPath, Oleaut32.RegKind.RegKind_None, out p3DxController);
            }
            catch
            {
                return false;
            }

            //  Import the type library and dynamically build an assembly with it
            if (p3DxController != null)
            {
                System.Runtime.InteropServices.TypeLibConverter converter = new System.Runtime.InteropServices.TypeLibConverter();
                ConverterStub converterStub = new ConverterStub();
                m_oDynamicAssembly = converter.ConvertTypeLibToAssembly(p3DxController, "Import3DxInputAssembly.dll", System.Runtime.InteropServices.TypeLibImporterFlags.None, converterStub, null, null, null, null);
                try
                {
                    // Create the device object
                    m_oDevice = m_oDynamicAssembly.CreateInstance("Import3DxInputAssembly.DeviceClass");
                    // Sensor and Keyboard are reached through their property getters by
                    // reflection, because the types exist only in the dynamic assembly.
                    Type oType = m_oDevice.GetType();

                    System.Reflection.MethodInfo oMethod = oType.GetMethod("get_Sensor");
                    m_oSensor = oMethod.Invoke(m_oDevice, null);

                    oMethod = oType.GetMethod("get_Keyboard");
                    m_oKeyboard = oMethod.Invoke(m_oDevice, null);

                    // Sets up reporting delegates
                    SetupSensor();
                    SetupButtons();

                    // Set only after both event hookups succeed; a failed bind in SetupSensor or
                    // SetupButtons throws and ends in the catch below.
                    m_bExists = true;
                    return true;
                }
                catch
                {
                    // Drop through catch all
                }
            }
            return false;
        }

        public void Connect()
        {
            // Does nothing before a successful Initialize or when already connected, so repeated
            // calls do not invoke the device's Connect twice.
            if (!m_bExists || m_bConnected)
            {
                return;
            }

            Type oType = m_oDevice.GetType();
            System.Reflection.MethodInfo oConnect = oType.GetMethod("Connect");
            oConnect.Invoke(m_oDevice, null);

            m_bConnected = true;
        }

        public void Disconnect()
        {
            // Does nothing unless the device exists and is connected.
            if (!m_bExists || !m_bConnected)
            {
                return;
            }

            Type oType = m_oDevice.GetType();
            System.Reflection.MethodInfo oConnect = oType.GetMethod("Disconnect");
            oConnect.Invoke(m_oDevice, null);

            m_bConnected = false;
        }

        private void SetupSensor()
        {
            // Sensor object delegate object
            Type oSensorType = m_oSensor.GetType();

            // Retrieve translation and rotation objects
            m_oTranslation = oSensorType.GetMethod("get_Translation");
            // These getters are used twice: here, once, to find the point types, and again on
            // every sample in ReportSensor.
            m_oRotation = oSensorType.GetMethod("get_Rotation");

            // Get translation objects
            object oPoint = m_oTranslation.Invoke(m_oSensor, null);
            // The returned translation object is used only to find its X, Y and Z getters; the
            // rotation object also gives Angle.
            Type oPointType = oPoint.GetType();
            m_oTransX = oPointType.GetMethod("get_X");
            m_oTransY = oPointType.GetMethod("get_Y");
            m_oTransZ = oPointType.GetMethod("get_Z");

            // Get rotation object
            oPoint = m_oRotation.Invoke(m_oSensor, null);
            oPointType = oPoint.GetType();
            m_oRotX = oPointType.GetMethod("get_X");
            m_oRotY = oPointType.GetMethod("get_Y");
            m_oRotZ = oPointType.GetMethod("get_Z");
            m_oRotAngle = oPointType.GetMethod("get_Angle");

            // Calculate the reporting period
            System.Reflection.MethodInfo oGetPeriod = oSensorType.GetMethod("get_Period");
            // Cast to double; ReportSensor compares it with elapsed milliseconds.
            m_nPeriod = (double)oGetPeriod.Invoke(m_oSensor, null);

            System.Reflection.EventInfo oSensorInput = oSensorType.GetEvent("SensorInput");
            DradeZa.Handler oReportSensor = ReportSensor;
            // Binds the parameterless ReportSensor to the event's own delegate type; the final
            // true makes a signature mismatch throw instead of returning null.
            Delegate oDelegate = Delegate.CreateDelegate(oSensorInput.EventHandlerType, this, oReportSensor.Method, true);
            oSensorInput.AddEventHandler(m_oSensor, oDelegate);
        }

        private void SetupButtons()
        {
            // Keyboard object delegate object
            Type oKeyType = m_oKeyboard.GetType();

            // Connect button delegates
#pragma warning disable
            System.Reflection.EventInfo oKeyDown = oKeyType.GetEvent("KeyDown");
            // Both key events bind to handlers that take an int button number, with the same
            // throw-on-mismatch binding as the sensor.
            ButtonHandler oKeyDownHandler = OnButtonDownReport;
            Delegate oDelegateDown = Delegate.CreateDelegate(oKeyDown.EventHandlerType, this, oKeyDownHandler.Method, true);
            oKeyDown.AddEventHandler(m_oKeyboard, oDelegateDown);

            System.Reflection.EventInfo oKeyUp = oKeyType.GetEvent("KeyUp");
            ButtonHandler oKeyUpHandler = OnButtonUpReport;
            Delegate oDelegateUp = Delegate.CreateDelegate(oKeyUp.EventHandlerType, this, oKeyUpHandler.Method, true);
            oKeyUp.AddEventHandler(m_oKeyboard, oDelegateUp);
#pragma warning restore
        }

        /// <summary>
        /// Forwards the button number to subscribers; does nothing when no one has subscribed.
        /// </summary>
        private void OnButtonDownReport(int button)
        {
            if (m_OnButtonDown != null)
            {
                m_OnButtonDown(button);
            }
        }

        private void OnButtonUpReport(int button)
        {
            if (m_OnButtonUp != null)
            {
                m_OnButtonUp(button);
            }
        }

        /// <summary>
        /// Reads the current translation and rotation, scales them by elapsed time and raises
        /// OnSensorInput.
        /// </summary>
        private void ReportSensor()
        {
            // Get translation
            Object oPoint = m_oTranslation.Invoke(m_oSensor, null);
            // Each value comes from a reflected getter and is unboxed as double.
            double nTransX = (double)m_oTransX.Invoke(oPoint, null);
            double nTransY = (double)m_oTransY.Invoke(oPoint, null);
            double nTransZ = (double)m_oTransZ.Invoke(oPoint, null);

            // Release translation object
            for (; System.Runtime.InteropServices.Marshal.ReleaseComObject(oPoint) > 0; )
            {
            }

            // Get rotation
            oPoint = m_oRotation.Invoke(m_oSensor, null);
            double nRotX = (double)m_oRotX.Invoke(oPoint, null);
            double nRotY = (double)m_oRotY.Invoke(oPoint, null);
            double nRotZ = (double)m_oRotZ.Invoke(oPoint, null);
            double nRotAngle = (double)m_oRotAngle.Invoke(oPoint, null);

            // Release rotation object
            for (; System.Runtime.InteropServices.Marshal.ReleaseComObject(oPoint) > 0; )
            {
            }

            // With the timer stopped (first sample, after a pause or after spurious data) the
            // delta is 1 ms, so the multiplier is 1 / m_nPeriod.
            long nTimeDelta = 1;
            if (m_oTimer.IsRunning)
            {
                // Samples that arrive sooner than one period after the last reported one are
                // dropped, and the timer keeps running.
                nTimeDelta = m_oTimer.ElapsedMilliseconds;

                // Buffer excess calls
                if (nTimeDelta < m_nPeriod)
                {
                    return;
                }

                // Stopped before the spurious-data test, so a sample more than ten periods late is
                // dropped and the next one starts over at 1 ms.
                m_oTimer.Stop();

                // Ignore spurious data
                if (nTimeDelta > 10 * m_nPeriod)
                {
                    return;
                }
            }

            // Time multiples
            double nTimeMult = nTimeDelta / m_nPeriod;

            // Apply period and time multiplier
            nTransX *= nTimeMult;
            // Example: a period of 16 and 32 ms elapsed give a multiplier of 2, so every axis
            // doubles.
            nTransY *= nTimeMult;
            nTransZ *= nTimeMult;

            // The rotation comes as an axis plus an angle. The angle is scaled by time first and
            // then multiplied into the axis, so the three rotation values form a rotation vector.
            nRotAngle *= nTimeMult;
            nRotX *= nRotAngle;
            nRotY *= nRotAngle;
            nRotZ *= nRotAngle;

            // Raised for every sample that passes the timing checks, including samples with no
            // motion.
            if (m_OnSensorInput != null)
            {
                m_OnSensorInput(nTransX, nTransY, nTransZ, nRotX, nRotY, nRotZ);
            }

            // Restart the timer if any movement was detected
            if (nTransX != 0 || nTransY != 0 || nTransZ != 0 || nRotX != 0 || nRotY != 0 || nRotZ != 0)
            {
                // The timer restarts only on motion, so after a still sample the next one again
                // uses the 1 ms delta.
                m_oTimer.Reset();
                m_oTimer.Start();
            }
        }
        #endregion // Public Interface

        #region Destruction handlers

        public void Shutdown()
        {
            // Calls the device's Disconnect directly when connected; m_bConnected is left as it
            // was.
            if (m_oDevice != null && m_bConnected)
            {
                Type pType = m_oDevice.GetType();
                System.Reflection.MethodInfo pDisconnect = pType.GetMethod("Disconnect");
                pDisconnect.Invoke(m_oDevice, null);
            }
            if (m_oSensor != null)
            {
                // Each COM object is released once here, unlike the point objects in ReportSensor,
                // which are released until their count reaches zero.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oSensor);
            }
            if (m_oKeyboard != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oKeyboard);
            }
            if (m_oDevice != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oDevice);
            }
        }

        #endregion // Destruction handlers
    }
}

/*
 * Gives remote clients a task controller. Connect turns a client task into a job, hands it to the
 * acquirer and blocks until FinishConnect signals that the job has been taken up. The client then
 * drives the current converter through MoveNext and the CurrentConverter members, which only
 * invoke internal events attached by the job-processing side. TaskConverter offers the same calls
 * as an object by forwarding each one back to its controller.
 */
using System;
using System.Runtime;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using Mirilix.Hydra.Acquisition;
using Mirilix.Converters;
using Mirilix.Hydra.LightProgrammaticInterface.Implementation;
using Mirilix.Hydra.Conversion;
using System.Runtime.CompilerServices;
using Mirilix.Hydra.LightProgrammaticInterface;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
    public delegate bool boolDelegate();
    public delegate string stringDelegate();
    public delegate string string2Delegate(String name);
    public delegate bool bssDelegate(String name, String value);
    public delegate object objectDelegate();
	public  class TaskController :MarshalByRefObject, ITaskController
	{

        private TaskController()
        {
            taskLock = new Object();
        }
        private Object taskLock;
        private bool finishConnected;
        /// <summary>
        /// Tag carries this controller along with the job, so code holding the job can reach back
        /// to it.
        /// </summary>
        public bool Connect(ITask task)
        {
            IJob job;
            Sign sgn;
            job = Mirilix.Hydra.LightProgrammaticInterface.Implementation.LPIInterpreter.taskToJob(task);
            if (job == null)
                return false;
            job.Unfiltered = true;
            job.Tag=this;

            lock(taskLock)
            {
                finishConnected = false;
                LPIAcquirer.instance.OnNotifyOfJob(job);
                sgn = task.ClientSign;
                // Monitor.Wait releases taskLock while waiting, which lets FinishConnect enter and
                // pulse. After each second without a pulse the client sign is echoed, and a null
                // sign, a false echo or any exception ends the wait with RemotingTimeoutException.
                // E.g. if FinishConnect runs after 2.5 s, two timeouts pass with good echoes and
                // the third wait returns on the pulse. The lock is reentrant, so a FinishConnect
                // made synchronously inside OnNotifyOfJob sets the flag first and the loop is
                // skipped.
                while (!finishConnected)
                {
                    System.Threading.Monitor.Wait(taskLock,1000);
                    if (finishConnected)
                        break;
                    try
                    {
                        if (sgn == null || sgn.echo() == false)
                        {
                            throw new RemotingTimeoutException("Task failed to begin after 1000 milliseconds.");
                        }
                    }
                    catch (Exception xc)
                    {
                        throw new RemotingTimeoutException("Task failed to begin after 1000 milliseconds.");
                    }

                }
            }
            return true;

        }
        /// <summary>
        /// The flag is set under the same lock before PulseAll, so a waiter re-checking it cannot
        /// miss the signal.
        /// </summary>
        internal void FinishConnect()
        {
            lock (taskLock)
            {
                finishConnected = true;
                System.Threading.Monitor.PulseAll(taskLock);
            }

        }

        public IBrxStamp GetNewBrxStamp(float pWidth, float pHeight)
        {
            return new BrxStamp(pWidth, pHeight);
        }

        /// <summary>
        /// Each event stands for one operation on the converter currently in use. The public
        /// members below return null or false when nothing is attached, and with several handlers
        /// only the last result is returned.
        /// </summary>
        internal event boolDelegate move;
        internal event stringDelegate currentConverterName;
        internal event string2Delegate currentConverterGet;
        internal event bssDelegate currentConverterSet;
        internal event boolDelegate  currentConverterConvert;
        internal event objectDelegate currentConverterAPluginAdaptor;
        private ITaskConverter currentConverter;
        /// <summary>
        /// Created on first access and then reused, so every caller gets the same TaskConverter
        /// bound to this controller.
        /// </summary>
        public ITaskConverter CurrentConverter
        {

            get
            {
                if (currentConverter == null)
                    currentConverter = new TaskConverter(this);
                return currentConverter;
            }
        }
        public string CurrentConverterName
        {
            get
            {
                if (currentConverterName == null)
                    return null;
                return currentConverterName();
            }
        }

        public bool MoveNext()
        {
            if (move == null)
                return false;

            return move();
        }
        public string CurrentConverterGet(String name)
        {
            if (currentConverterGet == null)
                return null;

            return currentConverterGet(name);
        }
        public void CurrentConverterSet(String name, string value)
        {
            if (currentConverterSet != null)
                currentConverterSet(name, value );
        }
        public bool CurrentConverterConvert()
        {
            if (currentConverterConvert == null)
                return false;
            return currentConverterConvert();
        }
        public object GetCurrentConverterAPluginAdaptor()
        {
            if (currentConverterAPluginAdaptor == null)
                return null;
            return currentConverterAPluginAdaptor();
        }

        /// <summary>
        /// Set from outside and read by TaskConverter.Type. It stays null until assigned.
        /// </summary>
        private String m_sCurrentConverterType;
        public String CurrentConverterType
        {
            get { return m_sCurrentConverterType; }
            set { m_sCurrentConverterType = value; }
        }
    }

    internal class TaskConverter:MarshalByRefObject, ITaskConverter
    {
        private ITaskController taskController;

        public TaskConverter(ITaskController tc)
        {
            taskController = tc;
        }

        public string Name
        {
            get
            {
                return taskController.CurrentConverterName;
            }
        }
        /// <summary>
        /// A new wrapper is built on each access. The cast throws InvalidCastException if the
        /// attached handler returns anything other than an APluginAdaptor.
        /// </summary>
        public IPluginAdaptor Adaptor
        {
            get
            {
                return new PluginAdaptor((Mirilix.Adaptors.APluginAdaptor)taskController.GetCurrentConverterAPluginAdaptor());
            }
        }
        public string Get(string name)
        {
            return taskController.CurrentConverterGet(name);
        }
        public void Set(string name, string value)
        {
            taskController.CurrentConverterSet(name, value);
        }
        public bool Convert()
        {
            return taskController.CurrentConverterConvert();
        }
        public string Type
        {
            get { return taskController.CurrentConverterType; }
        }
    }
}

/*
 * Runs pipeline steps on two kinds of worker threads. A general job queue is served by five
 * background threads that the static constructor starts, each taking a callback and its param and
 * invoking it. Each AddConverter call starts one more thread, which waits on the queue named after
 * its factory's Name and invokes each step with that factory while counting active conversions.
 * Both queues use Monitor Wait and Pulse on their own lock objects. Dispose sets the stop flag,
 * waits until no conversion is running and disposes every registered factory.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using static Mirilix.Hydra.Logger; // SysLog of Hydra's Logger (no namespace Logger stands)
using Mirilix.Converters;

namespace Mirilix.Hydra
{
    internal static class StageManager
    {
        static List<System.Threading.Thread> threadList = new List<System.Threading.Thread>();
        /// <summary>
        /// Steps are added under the name given to Add, while converter threads look up their queue
        /// by factory Name.
        /// </summary>
        static Dictionary<string, Queue<Collections.Pair<StageCallback2, param>>> conversionQueue;
        static Queue<Collections.Pair<StageCallback, param>> jobQueue;
        static List<System.Threading.Thread> workerThreads = new List<System.Threading.Thread>();
        static internal Dictionary<string, IConverterFactory> icfHash = new Dictionary<string, IConverterFactory>();
        static object jobQueueSync;
        static object conversionQueueSync;
        /// <summary>
        /// Worker loops read this only between items, not while they wait for one.
        /// </summary>
        static bool stopping = false;
        /// <summary>
        /// Counts conversions in progress and changes only under conversionQueueSync; Dispose waits
        /// for it to reach zero.
        /// </summary>
        static int activeConversions = 0;

        static StageManager()
        {
            conversionQueue = new Dictionary<string, Queue<Collections.Pair<StageCallback2, param>>>();
            jobQueue = new Queue<Collections.Pair<StageCallback, param>>();
            jobQueueSync = new object();
            conversionQueueSync = new object();
            // The five job threads, ProcessingQueue_0 to ProcessingQueue_4, start the first time
            // the class is used; as background threads they do not keep the process alive.
            for (int i = 0; i < 5; i++)
            {
                threadList.Add(new System.Threading.Thread(stageDaemon));
                threadList[i].Name = "ProcessingQueue_" + i;
                threadList[i].IsBackground = true;
                threadList[i].Start();
            }
        }

        internal static void Add(StageCallback FirstStep, param objs)
        {
            lock (jobQueueSync)
            {
                jobQueue.Enqueue(new Collections.Pair<StageCallback, param>(FirstStep, objs));
                // Pulse wakes one waiting job thread; the others still check the queue again when
                // their 500 ms Wait times out.
                System.Threading.Monitor.Pulse(jobQueueSync);
            }
        }

        internal static void AddConverter(string sConverterName, IConverterFactory icf)
        {
            System.Threading.Thread thrd;
            lock(conversionQueueSync)
            {
                // A factory name seen before keeps its first factory and a converter name seen
                // before keeps its queue, yet each call still starts another thread.
                if(! icfHash.ContainsKey(icf.Name))
                    icfHash.Add(icf.Name, icf);
                if (! conversionQueue.ContainsKey(sConverterName))
                    conversionQueue.Add(sConverterName, new Queue<Collections.Pair<StageCallback2,param>>());
            }
            
            thrd = new System.Threading.Thread(converterDaemon);
            thrd.IsBackground = true;
            thrd.Name = sConverterName;
            thrd.Start(icf);
        }

        internal static void Add(StageCallback2 ConvertStep, param obj, string sConverterName)
        {
            // For this placeholder name the queue name is taken from obj.chain at obj.i instead.
            if (sConverterName == "Core.Default.NameUnimportant")
                sConverterName = obj.chain[obj.i];

            lock (conversionQueueSync)
            {
                // The queue must already exist: an unregistered name makes the indexer throw
                // KeyNotFoundException.
                conversionQueue[sConverterName].Enqueue(new Collections.Pair<StageCallback2, param>(ConvertStep, obj));
                // Pulse may wake a thread serving another queue, which just waits again; the right
                // thread still sees the item within its 500 ms timeout.
                System.Threading.Monitor.Pulse(conversionQueueSync);
            }
        }

        private static void converterDaemon(object pConverterFactory)
        {
            IConverterFactory icf = pConverterFactory as IConverterFactory;
            if (icf == null)
                return;
            while (! stopping)
            {
                try
                {
                    Collections.Pair<StageCallback2, param> obj;
                    StageCallback2 cb;
                    param par;
                    lock (conversionQueueSync)
                    {
                        // The queue may not exist yet, so the key is tested before Count.
                        while (!conversionQueue.ContainsKey(icf.Name) || conversionQueue[icf.Name].Count == 0)
                        {
                            System.Threading.Monitor.Wait(conversionQueueSync, 500);
                        }
                        obj = conversionQueue[icf.Name].Dequeue();
                        // Counted inside the lock that dequeued the item, so Dispose can never see
                        // an item that has left the queue but is not yet counted.
                        activeConversions++;
                    }
                    cb = obj.A;
                    par = obj.B;
                    try
                    {
                        // The step runs outside the lock, so other threads can enqueue and dequeue
                        // in the meantime.
                        cb(par, icf);
                    }
                    finally
                    {
                        // The finally block decrements even when the step throws; PulseAll wakes
                        // Dispose, which waits on this lock with no timeout.
                        lock (conversionQueueSync)
                        {
                            activeConversions--;
                            System.Threading.Monitor.PulseAll(conversionQueueSync);
                        }
                    }
                }
                catch (Exception p){ SysLog.Error("Core", "Job transaction failed", p); }
            }
        }

        private static void stageDaemon()
        {
            while (!stopping)
            {
                try
                {
                    Collections.Pair<StageCallback, param> obj;
                    StageCallback cb;
                    param par;
                    lock (jobQueueSync)
                    {
                        while (jobQueue.Count == 0)
                        {
                            System.Threading.Monitor.Wait(jobQueueSync, 500);
                        }
                        obj = jobQueue.Dequeue();
                    }
                    cb = obj.A;
                    par = obj.B;
                    // An exception from the step is logged by the catch below, and the thread
                    // moves on to the next job.
                    cb(par);
                }
                catch (Exception p) { SysLog.Error("Core", "Job transaction failed", p); }
            }
        }

        internal static void Dispose()
        {
            // Workers exit only after the item they are handling finishes; factories are disposed
            // once no conversion callback is running.
            stopping = true;
            lock (conversionQueueSync)
            {
                while (activeConversions > 0)
                {
                    // Wait releases the lock, so running conversions can finish and decrement the
                    // count.
                    System.Threading.Monitor.Wait(conversionQueueSync);
                }
                // Disposing while the lock is held keeps any converter thread from dequeuing a new
                // item before every factory is disposed.
                foreach (KeyValuePair<string, IConverterFactory> kvp in icfHash)
                {
                    kvp.Value.Dispose();
                }
            }
        }
    }
}

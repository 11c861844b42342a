/*
 * Runs keyed actions one at a time on a single background task. Queuing a key that is still
 * pending replaces its action but keeps its place in line. The worker starts on the first
 * QueueTask and drains the queue. Before it exits it clears _processTask under the same lock, so
 * the next QueueTask starts a new worker.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.RenderServices
{
    public class SingleThreadKeyService
    {
        private readonly object _syncRoot = new object();
        private Dictionary<string, Action> _actionLookup = new Dictionary<string, Action>();
        private readonly Queue<string> _keyQueue = new Queue<string>();
        private Task _processTask;

        public void QueueTask(string pKey, Action pAction)
        {
            lock (_syncRoot) {
                if (_actionLookup.ContainsKey(pKey)) {
                    _actionLookup[pKey] = pAction;
                } else {
                    _actionLookup[pKey] = pAction;
                    _keyQueue.Enqueue(pKey);
                }

                if (_processTask == null) {
                    _processTask = Task.Run(() => ProcessQueue());
                }
            }
        }

        private void ProcessQueue()
        {
            string key = null;
            while (true) {
                Action action = null;
                lock (_syncRoot) {
                    if (_keyQueue.Count > 0) {
                        key = _keyQueue.Dequeue();
                        _actionLookup.TryGetValue(key, out action);
                        // The key is removed before its action runs, so a key queued again while
                        // that action runs is queued anew and runs afterwards.
                        _actionLookup.Remove(key);
                    } else {
                        _processTask = null;
                        break;
                    }
                }

                try {
                    // Actions run outside the lock, so they may call QueueTask; an exception is
                    // reported and the loop goes on.
                    action?.Invoke();
                } catch (Exception e) {
                    PDFUtil.Report.ErrSilent(e);
                }
            }
        }
    }
}

/*
 * Waits until a set of session IDs have finished loading, then runs a callback once. Add queues
 * IDs that SSession0.IsNull reports; Start stores the callback and requests each queued ID,
 * subscribing to its completion event. Each event removes its ID, and when none remain, LoadEnd
 * runs the callback and disposes the loader. While IDs are pending, a timer re-sends the requests
 * every 3. The static _cache holds loaders still waiting, so ReLoad can restart them all and
 * Dispose can cancel them all.
 */
using System;
using System.Collections.Generic;

namespace SYSALIN
{
    /// <summary>
    /// 依赖加载指令
    /// </summary>
    public class SDataLoader
    {
        /// <summary>
        /// Walks backward so RemoveAt does not shift unvisited entries; cancelled loaders never run
        /// their callbacks.
        /// </summary>
        public static void Dispose()
        {
            for (int i=_cache.Count-1;i>=0;i--){
                _cache[i].DisposeMe();
                _cache.RemoveAt(i);
            }
        }

        /// <summary>
        /// Re-subscribes and re-requests the pending IDs of each waiting loader.
        /// </summary>
        public static void ReLoad()
        {
            for (int i = 0; i < _cache.Count; i++)
            {
                _cache[i].LoadDataStart();
            }
        }

        private static List<SDataLoader> _cache = new List<SDataLoader>();

        /// <summary>
        /// Pending session IDs; only the keys are read.
        /// </summary>
        private Dictionary<int, bool> _ds = new Dictionary<int, bool>();
        private Action _runFn;
        private RENNOTIA.NTimerG.NTimerGDate _tm_Check;

        public void Start(Action fn)
        {
            _runFn = fn;
            LoadDataStart();
        }
        void LoadDataStart()
        {
            // Drops earlier subscriptions first so a restart does not register the handler twice.
            GEventM.I.RemoveEventByOwner(this);

            if (_ds.Count > 0){
                if(null!=_tm_Check){
                    _tm_Check.isRemove = true;
                }
                // The old timer is flagged for removal before the new 3-delay retry is scheduled,
                // so only one retry chain is live.
                _tm_Check = RENNOTIA.NApp._timerG.RunDelay_My (3, CheckCmd);

                // The loading indicator is raised once per waiting loader, so a reload adds none.
                if(_cache.Contains(this)==false){
                    SUI.LoadNet_Add();
                    _cache.Add(this);
                }
                int sessionE;
                foreach (var p in _ds) {
                    sessionE = p.Key;
                    GEventM.I.AddEvent(this, sessionE, E_GetData_End);
                    RENNOTIA.SCmd0.GetData(sessionE);
                }
            }else{
                // With nothing pending the callback runs at once, and false tells LoadEnd that no
                // loading indicator was added.
                LoadEnd(false);
            }
        }

        void CheckCmd(RENNOTIA.NTimerG.NTimerGDate e)
        {
            if (_ds.Count > 0)
            {
                if(null!=_tm_Check){
                    _tm_Check.isRemove = true;
                }
                // Reschedules itself while IDs are pending; it re-sends requests but does not
                // resubscribe, since those subscriptions are still live.
                _tm_Check = RENNOTIA.NApp._timerG.RunDelay_My (3, CheckCmd);
                int sessionE;
                foreach (var p in _ds) {
                    sessionE = p.Key;
                    RENNOTIA.SCmd0.GetData(sessionE);
                }
            }
        }

        void E_GetData_End(GEvent e)
        {
            // Removes this ID and its subscription; the last one to arrive finishes the load.
            _ds.Remove(e.ID);
            GEventM.I.RemoveEventByOwnerEvent(this, e.ID);
            if(_ds.Count==0){
                LoadEnd(true);
            }
        }
        void LoadEnd(bool rmvLoadNet)
        {
            // Leaves the cache before the callback runs, and disposes afterward, which also stops
            // the retry timer.
            _cache.Remove(this);
            if (null != _runFn){
                _runFn();
            }
            DisposeMe();
            if (rmvLoadNet){
                SUI.LoadNet_Rmv();
            }
        }
        public void Add(List<int> sessionEs)
        {
            int sessionE;
            for (int i = 0; i < sessionEs.Count; i++)
            {
                sessionE = sessionEs[i];
                if (_ds.ContainsKey(sessionE)){
                    continue;
                }
                // Skips IDs already queued and queues only those IsNull reports: for [5, 7, 5]
                // with only 7 null, _ds holds {7}.
                if (RENNOTIA.SSession0.IsNull(sessionE))
                {
                    _ds.Add(sessionE, false);
                }
            }
        }

        /// <summary>
        /// Cancels the retry timer, drops the callback and removes all event subscriptions; it does
        /// not touch _cache.
        /// </summary>
        public void DisposeMe()
        {
            if (null != _tm_Check)
            {
                _tm_Check.isRemove = true;
                _tm_Check = null;
            }
            _runFn = null;
            GEventM.I.RemoveEventByOwner(this);
        }
    }
}

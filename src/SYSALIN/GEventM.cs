/*
 * Connects subscribers to incoming events and queues the resulting calls for later execution.
 * Subscriptions (GEventRun) are kept in three indexes under one lock: by owner object, by integer
 * event ID and by event name. A per-owner enable flag sits beside them. RunEvent and RunNewEvent
 * look up subscribers by ID, copy the list under the lock and enqueue one GEvent per subscriber.
 * RunData_Get hands those events out in arrival order to whatever drains the queue and calls Run.
 */
using System;
using System.Collections.Generic;

namespace SYSALIN
{
    /// <summary>
    /// 解码后的Event事件由这里执行
    /// 首先会判是否可执行事件是否激活,然后调用对象的ExecuteEvent
    /// </summary>
    public class GEventM
    {
        private static GEventM _i;
        //解码后的Event事件,执行队列
        public Queue<GEvent> _runData = new Queue<GEvent>();
        /// <summary>
        /// Guards only _runData; the subscription tables use _lockObj, so enqueueing never waits on
        /// subscription changes.
        /// </summary>
        private object _lock_runData = new object();
        //事件激活字典保存
        private Dictionary<object, bool> _data_enable = new Dictionary<object, bool>();
        //事件拥有者查找的字事典
        private Dictionary<object, List<GEventRun>> _data_owner = new Dictionary<object, List<GEventRun>>();
        //事件类型查查找的字事典
        private Dictionary<string, List<GEventRun>> _data_eventName = new Dictionary<string, List<GEventRun>>();
        /// <summary>
        /// Holds ID subscriptions, while name subscriptions go to _data_eventName;
        /// GEventRun.EventIsInt decides which table a subscription belongs to.
        /// </summary>
        private Dictionary<int, List<GEventRun>> _data_eventID = new Dictionary<int, List<GEventRun>>();
        private object _lockObj = new object();
        private Queue<GEventRun> _tp_run = new Queue<GEventRun>();
        /// <summary>
        /// 线程里与主线程有冲突的地方,需要用事件转发到主线程里去
        /// </summary>
        public static GEventM I
        {
            get
            {
                if (_i == null)
                {
                    _i = new GEventM();
                }
                return _i;
            }
        }
        public static void Dispose()
        {
            // Replacing the instance drops every subscription, enable flag and queued event at
            // once, while code still holding the old instance keeps using the old tables.
            _i = new GEventM();
        }
        /// <summary>
        /// 执行线程转到这里的Event
        /// </summary>
        /// <returns></returns>
        public GEvent RunData_Get()
        {
            // Returns null when nothing is queued, so a caller can loop until it gets null.
            if (_runData.Count == 0)
            {
                return null;
            }
            lock (_lock_runData)
            {
                return _runData.Dequeue();
            }
        }
        public void RunData_Add(GEventRun d, RENNOTIA.CmdSender c)
        {
            // Each queued entry pairs a subscription with a reply, and the subscribers of one
            // event share the same CmdSender object.
            GEvent d1 = new GEvent();
            d1._cmd = c;
            d1._event = d;
            lock (_lock_runData)
            {
                _runData.Enqueue(d1);
            }
        }
        /// <summary>
        /// 启动或禁用事件：事件被解码后会判断假如有对象的被禁用item,就不会分发事件到对象,（有别于事件删除）
        /// 采用这种机制的目的：响应速度最速（将作废对象排除在外）
        /// 控制界面对象中的方法只能在主线程中调用所决定的。
        /// </summary>
        /// <param name="e">要禁用的事件对象</param>
        /// <param name="bln">禁用还是启用</param>
        public void EnableEvent(object e, bool bln)
        {
            lock (_lockObj)
            {
                bool b;
                // Overwrites an existing flag or adds a new one; IsEnableEvent reports an owner
                // that was never passed here as disabled.
                if (_data_enable.TryGetValue(e, out b))
                { 
                    _data_enable[e] = bln;
                    return;
                }
                _data_enable.Add(e, bln);
            }
        }
        /// <summary>
        /// 事件的对象启动停用状态读取
        /// </summary>
        /// <param name="e">对象</param>
        /// <returns>启动为true,停用为false</returns>
        public bool IsEnableEvent(object e)
        {
            lock (_lockObj)
            {
                bool b;
                if (_data_enable.TryGetValue(e, out b))
                {
                    return b;
                }
                return false;
            }
        }

        /// <summary>
        /// 给对象添加事件处理,
        /// 这线程与主线程,如果意外是，在线程添加事件处理的话,请用事件转发到主线程运行添加事件处理.
        /// </summary>
        /// <param name="e">对象(this窗体,游戏对象等)</param>
        /// <param name="eventName">后台传送来的事件名</param>
        /// <param name="fn">事件发生后执行的函数</param>
        public GEventRun AddEvent(object e, string eventName, Action<GEvent> fn)
        {
            //检查事件中继字典中是否有这个对象,没有增加
            GEventRun d = new GEventRun();
            // The ID keeps its default of 0 and the name decides the index; for example,
            // AddEvent(panel, "login", f) is filed under "login" in the name table.
            d._owner = e;
            d._eventName = eventName;
            d._fn = fn;
            AddEventData(d);
            return d;
        }
        public GEventRun AddEvent(object e, int eventID, Action<GEvent> fn)
        {
            GEventRun d = new GEventRun();
            // The name keeps its default, which EventIsInt treats as an ID subscription, so this
            // goes to the ID table.
            d._owner = e;
            d._eventID = eventID;
            d._fn = fn;
            AddEventData(d);
            return d;
        }
        /// <summary>
        /// 加入字典 ，并启动事件
        /// </summary>
        /// <param name="e"></param>
        private void AddEventData(GEventRun e)
        {//添加要处理的事件与对象关联
         //检查对象是否已被添加到对象字典
            lock (_lockObj)
            {//***线程锁
                List<GEventRun> objListEvent;//对象关注的事件列表
                // A duplicate has the same owner, the same key and an equal delegate (same method
                // and target). The method then returns before anything is added and before the
                // owner is re-enabled. A new lambda closure instance does not count as equal.
                if (_data_owner.TryGetValue(e._owner, out objListEvent))
                {//检查字典中是否有此对象，
                    for (int i = 0; i < objListEvent.Count; i++)
                    {
                        GEventRun a = objListEvent[i];
                        if (a.EventIsInt())
                        {//事件是整形ID
                            if (a._eventID == e._eventID && a._fn == e._fn)
                            {//已加过了Event
                                return;//退出
                            }
                        }
                        else
                        {
                            if (a._eventName == e._eventName && a._fn == e._fn)
                            {//已加过了Event
                                return;//退出
                            }
                        }
                    }
                }
                else
                {//添加对象到字典
                    objListEvent = new List<GEventRun>();//添加对象的Event列表
                    _data_owner[e._owner] = objListEvent;
                }
                //不存在时
                objListEvent.Add(e);
                //启动事件
                EnableEvent(e._owner, true);

                // The owner has just been re-enabled, even if it was disabled before. The nested
                // lock taken in EnableEvent is allowed because C# locks are reentrant. The
                // subscription is then also filed under its ID or its name.
                if (e.EventIsInt())
                {//增加到事件字典
                //查找字典中是否有这个事件类型
                    if (!_data_eventID.TryGetValue(e._eventID, out objListEvent))
                    {//事件字典中不存在
                        objListEvent = new List<GEventRun>();
                        _data_eventID.Add(e._eventID, objListEvent);
                    }
                    objListEvent.Add(e);
                }
                else
                {
                    if (!_data_eventName.TryGetValue(e._eventName, out objListEvent))
                    {//事件字典中不存在
                        objListEvent = new List<GEventRun>();
                        _data_eventName.Add(e._eventName, objListEvent);
                    }
                    objListEvent.Add(e);
                }
            }
        }
        /// <summary>
        /// 从对象事件字典删除一个对象的所有事件，
        /// 如果对象突然没有的情况下一定要删除，
        /// 不然会引起对象找不到异常或空指针异常，
        /// 其原因（窗体类）数据可能还没有来，而窗体类已经销毁了。
        /// 然后数据再回来时就会找不到对象引发异外
        /// </summary>
        /// <param name="e">激起事件的对象（this 窗体的对象自已）</param>
        public void RemoveEventByOwner(object e)
        {
            lock (_lockObj)
            {
                List<GEventRun> list_event;
                if (!_data_owner.TryGetValue(e, out list_event))
                {//对象事件字典中是否存在,不存在就退出
                    return;
                }
                 // The owner entry and its enable flag are removed first. Each subscription is
                 // then taken out of the ID or name index, where List.Remove drops the first
                 // reference-equal entry. Empty index lists stay in the dictionaries.
                 _data_owner.Remove(e);
                //删除事件开关
                if (_data_enable.ContainsKey(e)) _data_enable.Remove(e);
                //循环 OwnerEvent 对象事件字典
                for (int i = 0; i < list_event.Count; i++)
                {//直接按ID从字典中查找要删除的事件
                    GEventRun d = list_event[i];
                    //删除整形ID事件回数  
                    if (d.EventIsInt())
                    {//事件整形ID
                        List<GEventRun> list_runEvent;
                        if (!_data_eventID.TryGetValue(d._eventID, out list_runEvent))
                        {//事件不存在}
                            continue;//处理下一个
                        }
                        //存在,直接删除
                        list_runEvent.Remove(d);
                        continue;
                    }
                    //用事件名提取事件回数
                    List<GEventRun> list_runEvent1;
                    if (!_data_eventName.TryGetValue(d._eventName, out list_runEvent1))
                    {//事件不存在}//处理下一个
                        continue;
                    }
                    //存在,直接删除
                    list_runEvent1.Remove(d);
                }//end循环
            }
        }
        /// <summary>
        /// 删除指定对象的指定事件
        /// </summary>
        public void RemoveEventByOwnerEvent(object e, int eventID)
        {
            lock (_lockObj)
            {
                List<GEventRun> list_event;//对象的事件列表
                if (!_data_owner.TryGetValue(e, out list_event))
                {//对象事件字典中是否存在,不存在就退出
                    return;
                }
                // Removes every ID subscription of this owner that has the given ID, and i-- makes
                // the loop recheck the slot the next item moved into. For example, [A(5), B(7),
                // C(5)] with ID 5 removes A at 0, rechecks 0 and finds B, then removes C at 1.
                for (int i = 0; i < list_event.Count; i++)
                {
                    GEventRun d = list_event[i];
                    if (d.EventIsInt())
                    {
                        if (d._eventID != eventID)
                        {
                            continue;
                        }
                        list_event.RemoveAt(i);
                        i--;
                        List<GEventRun> l;
                        //删除事件回数  从过从字典中查找要删除的事件
                        if (_data_eventID.TryGetValue(d._eventID, out l))
                        {//否则继续删除
                            l.Remove(d);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 删除指定对象的指定事件
        /// </summary>
        public void RemoveEventByOwnerEvent(object e, int eventID, Action<GEvent> fn)
        {
            lock (_lockObj)
            {
                List<GEventRun> list_event;//对象的事件列表
                if (!_data_owner.TryGetValue(e, out list_event))
                {//对象事件字典中是否存在,不存在就退出
                    return;
                }
                // Removes only the first subscription that matches both the ID and the delegate,
                // then returns; name subscriptions are skipped.
                for (int i = 0; i < list_event.Count; i++)
                {
                    GEventRun d = list_event[i];
                    if (d.EventIsInt())
                    {
                        if (d._eventID != eventID)
                        {
                            continue;
                        }
                        if (d._fn != fn)
                        {
                            continue;
                        }
                        list_event.RemoveAt(i);
                        i--;
                        List<GEventRun> l;
                        //删除事件回数  从过从字典中查找要删除的事件
                        if (_data_eventID.TryGetValue(d._eventID, out l))
                        {//否则继续删除
                            l.Remove(d);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 删除指定对象的指定事件
        /// </summary>
        public void RemoveEventByOwnerEvent(object e, string eventName)
        {
            lock (_lockObj)
            {
                List<GEventRun> list_event;//对象的事件列表
                if (!_data_owner.TryGetValue(e, out list_event))
                {//对象事件字典中是否存在,不存在就退出
                    return;
                }
                // Works like the ID overload but on name subscriptions: ID subscriptions are
                // skipped and every match with this name is removed.
                for (int i = 0; i < list_event.Count; i++)
                {
                    GEventRun d = list_event[i];
                    if (d.EventIsInt())
                    {
                        continue;
                    }
                    if (d._eventName != eventName)
                    {
                        continue;
                    }
                    list_event.RemoveAt(i);
                    i--;
                    List<GEventRun> l;
                    //删除事件回数  从过从字典中查找要删除的事件
                    if (_data_eventName.TryGetValue(d._eventName, out l))
                    {//否则继续删除
                        l.Remove(d);
                    }
                }
            }
        }
        /// <summary>
        /// 删除指定对象的指定事件
        /// </summary>
        public void RemoveEventByOwnerEvent(object e, string eventName, Action<GEvent> fn)
        {
            lock (_lockObj)
            {
                List<GEventRun> list_event;//对象的事件列表
                if (!_data_owner.TryGetValue(e, out list_event))
                {//对象事件字典中是否存在,不存在就退出
                    return;
                }
                // Removes only the first name subscription whose delegate also matches, then
                // returns.
                for (int i = 0; i < list_event.Count; i++)
                {
                    GEventRun d = list_event[i];
                    if (d.EventIsInt())
                    {
                        continue;
                    }
                    if (d._eventName != eventName)
                    {
                        continue;
                    }
                    if (d._fn != fn)
                    {
                        continue;
                    }
                    list_event.RemoveAt(i);
                    i--;
                    List<GEventRun> l;
                    //删除事件回数  从过从字典中查找要删除的事件
                    if (_data_eventName.TryGetValue(d._eventName, out l))
                    {//否则继续删除
                        l.Remove(d);
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// 运行一个整形事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="c"></param>
        public void RunEvent(int eventID, RENNOTIA.CmdSender c)
        {
            List<GEventRun> l;
            //用事件名提取事件回数
            lock (_lockObj)
            {
                // Only ID subscriptions are looked up, so name subscriptions are never raised by
                // RunEvent or RunNewEvent.
                if (!_data_eventID.TryGetValue(eventID, out l))
                {//事件不存在}
                    return;
                }
                // A copy is read outside the lock, so a subscription change on another thread
                // cannot change the list during the loop.
                l = new List<GEventRun>(l);
            }
            GEventRun es;
            for (int i = 0; i < l.Count; i++)
            {  //主线程中运行的需要
                es = l[i];
                // The stored subscription object itself is queued, so GEvent.GetRunArgs returns
                // that object's _runArgs.
                RunData_Add(es, c);
            }
        }
        public void RunNewEvent(int eventID, RENNOTIA.CmdSender c, params object[] runArgs)
        {
            List<GEventRun> l;
            //用事件名提取事件回数
            lock (_lockObj)
            {
                if (!_data_eventID.TryGetValue(eventID, out l))
                {//事件不存在}
                    return;
                }
                l = new List<GEventRun>(l);
            }
            GEventRun es;
            for (int i = 0; i < l.Count; i++)
            {  //主线程中运行的需要
                es = l[i];
                // A fresh GEventRun per subscriber carries runArgs without changing the stored
                // subscription, so events queued earlier keep their own arguments; all copies made
                // in this call share the same runArgs array.
                GEventRun a = new GEventRun();
                a._eventID = es._eventID;
                a._eventName = es._eventName;
                a._runArgs = runArgs;
                a._fn = es._fn;
                a._owner = es._owner;
                RunData_Add(a, c);
            }
        }
    }
}

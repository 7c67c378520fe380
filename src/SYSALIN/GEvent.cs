/*
 * Carries one dispatched event to its handler: _event is the subscription that matched, and _cmd
 * is the server reply the event was raised for, which may be null. Run passes this object to the
 * subscription's callback, which then reads the reply through these members. Every accessor treats
 * a missing reply as success: No is 0, IsOK and IsOK_0 are true, CodeDes is empty, HasExt is false
 * and Ext returns null.
 */
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 这里执行热更事件
    /// </summary>
    public class GEvent
    {
        public GEventRun _event;
        public RENNOTIA.CmdSender _cmd;
        /// <summary>
        /// 事件的ID
        /// </summary>
        public int ID
        {
            get
            {
                // Reads the ID from the subscription stored by GEventM.RunData_Add.
                return _event._eventID;
            }
        }
        /// <summary>
        /// 服务器返回码
        /// </summary>
        public int No
        {
            get
            {
                if (_cmd == null)
                {
                    return 0;
                }
                return _cmd.No;
            }
        }
        /// <summary>
        /// 返回码:有可能没有收到返回码字段
        /// 没有返回码值或值为0：返回true
        /// </summary>
        public bool IsOK_0
        {
            get
            {
                if (_cmd == null)
                {
                    return true;
                }
                // Unlike IsOK, only a code of exactly 0 counts as success here.
                return (_cmd.No == 0);
            }
        }
        /// <summary>
        /// 返回码
        /// 没有返回码或值为0或200与218：返回true
        /// 218服务端在解码过程中出现错误
        /// </summary>
        public bool IsOK
        {
            get
            {
                if (_cmd == null)
                {
                    return true;
                }
                return _cmd.IsOK;
            }
        }


        /// <summary>
        /// 执行命令
        /// </summary>
        public void Run()
        {
            // The callback runs on whichever thread calls Run, and it is skipped when the
            // subscription has no function.
            _event.Run(this);
        }
        /// <summary>
        //***以指定的方式运行参数,需要控制什么线程调用时
        /// pgrid传送来的运行参数,根据他区分要执行下面哪个函数,
        /// 由于跨线程可能会出现不支持的现像,
        /// 所以需要调用时指定是前台还是后台运行
        /// </summary>
        public object[] GetRunArgs()
        {
            // Events queued by GEventM.RunNewEvent carry a copied subscription that holds the
            // arguments; RunEvent queues the stored subscription itself, whose _runArgs stays null
            // unless it is set elsewhere.
            return _event._runArgs;
        }
        public string CodeDes
        {
            get
            {
                if (_cmd == null)
                {
                    return string.Empty;
                }
                return RENNOTIA.SCode.Get(_cmd.No);
            }
        }
        /// <summary>
        /// 显示后台的错误代码
        /// </summary>
        public void ShowCodeDes_Err()
        {
            // Nothing is shown when IsOK is true, so a missing reply never displays anything.
            if (IsOK)
            {
                return;
            }
            ShowCodeDes();
        }
        /// <summary>
        /// 显示后台的错误代码
        /// </summary>
        public void ShowCodeDes()
        {
            // Three gates must all pass before the description is shown: a reply exists, automatic
            // display is enabled for this event ID, and the code is not in SCode's list of silent
            // codes.
            if (_cmd == null)
            {
                return;
            }
            if (!RENNOTIA.SCode.Is_AutoShowErrDes(ID))
            {//是否设置了自动显示错误代码
                return;
            }
            if (RENNOTIA.SCode.Is_NoMsg_ErrID(_cmd.No))
            {
                return;
            } 
            RENNOTIA.SCode.ShowCodeDes(_cmd.No);
        }
        /// <summary>
        /// 显示后台的错误代码,直接写后台的错误代码
        /// </summary>
        /// <param name="no"></param>
        public void ShowCodeDes(int no)
        {
            // Unlike the parameterless overload, this one skips the per-event automatic display
            // setting and needs no reply.
            if (RENNOTIA.SCode.Is_NoMsg_ErrID(no))
            {
                return;
            }
            RENNOTIA.SCode.ShowCodeDes(no);
        }
        /// <summary>
        /// 返回的数据是否有包含扩展
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool HasExt(string name)
        {
            if (_cmd == null)
            {
                return false;
            }
            if (_cmd.Ext == null)
            { 
                return false;
            }
            object r;
            // Only the key is tested, so a key stored with a null value still counts as present.
            return _cmd.Ext.TryGetValue(name, out r);
        }
        /// <summary>
        /// 读取返回数据中的扩展
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object Ext(string name)
        {
            if (_cmd == null)
            {
                return null;
            }
            object r;
            if (_cmd.Ext != null && _cmd.Ext.TryGetValue(name, out r))
            {
                return r;
            }
            // A missing key is logged with the event ID and the name and returns null, which is
            // the same result as a key stored with null; use HasExt to tell the two apart.
            Debug.LogError(string.Format("返回命令{0} 不存在扩展：{1}", ID, name));
            return null;
        }
        private void ExtCheck()//检查各命令返回的码
        {
            RENNOTIA.SessionHelper0.Cmd(null);
        }
    }
}

/*
 * Pools loader objects by concrete loader class. GetItem maps a resource type to its class, then
 * reuses a queued instance or creates one. RecycleItem clears the loader's _d and queues it again.
 * One lock guards the dictionary and queues in both paths. NRes_LoadM keeps the latest awakened
 * instance as I.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 加载器池：每种资源类型一个 NL_Item，用完回收
    /// </summary>
    public class NRes_Load
    {
        static Dictionary<Type, Queue<NL_Item>> _items = new Dictionary<Type, Queue<NL_Item>>();

        public static NL_Item GetItem(NResType type)
        {
            Type css = GetItemCss(type);
            lock (_items)
            {
                Queue<NL_Item> q;
                if (_items.TryGetValue(css, out q) && q.Count > 0)
                    return q.Dequeue();
            }
            // Creation happens outside the lock, and a new loader is not recorded anywhere until
            // it is recycled.
            return (NL_Item)Activator.CreateInstance(css);
        }

        static Type GetItemCss(NResType type)
        {
            switch (type)
            {
                case NResType.Text:
                case NResType.En_Text:
                    return typeof(NL_Item_Text);
                case NResType.Bytes:
                    return typeof(NL_Item_Bytes);
                case NResType.AB:
                    return typeof(NL_Item_AB);
                case NResType.GameObject:
                case NResType.En_GameObject:
                    return typeof(NL_Item_GameObject);
                case NResType.AudioClip:
                    return typeof(NL_Item_AudioClip);
                case NResType.AnimationClip:
                    return typeof(NL_Item_AnimationClip);
                case NResType.Texture:
                    return typeof(NL_Item_Texture);
                case NResType.Material:
                    return typeof(NL_Item_Material);
                case NResType.ExternalBehaviorTree:
                    return typeof(NL_Item_ExternalBehaviorTree);
            }
            // None, Scene and any other unlisted value reach this throw.
            throw new ArgumentException("没有此类型的加载器：" + type);
        }

        public static void RecycleItem(NL_Item e)
        {
            // _d is cleared before queuing so that a pooled loader holds nothing from its last
            // use.
            e._d = null;
            lock (_items)
            {
                Queue<NL_Item> q;
                if (!_items.TryGetValue(e.GetType(), out q))
                {
                    q = new Queue<NL_Item>();
                    _items.Add(e.GetType(), q);
                }
                q.Enqueue(e);
            }
        }
    }

    /// <summary>
    /// 运行加载协程的组件
    /// </summary>
    public class NRes_LoadM : MonoBehaviour
    {
        public static NRes_LoadM I;

        void Awake()
        {
            I = this;
        }

        void OnDestroy()
        {
            // Only the instance still registered clears I, so destroying an older duplicate keeps
            // the newer one.
            if (I == this)
                I = null;
        }
    }
}

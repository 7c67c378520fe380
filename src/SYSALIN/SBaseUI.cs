/*
 * Base UI component that caches its GameObject and Transform in Awake; subclasses that override
 * Awake must call base.Awake to get them.
 */
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 界面组件基类
    /// </summary>
    public class SBaseUI : MonoBehaviour
    {
        public GameObject _g;
        public Transform _t;

        public virtual void Awake()
        {
            _g = gameObject;
            _t = transform;
        }
    }
}

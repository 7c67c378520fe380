/*
 * Pooled helper that moves a hit object with iTween when its unit is knocked back, launched upward
 * or pushed while airborne. GetNew takes an instance from a static queue or creates one, binds it
 * to the Transform _e, and Recycle hides it and returns it to the queue. Each Hit method copies
 * _e's position onto _t, stops any running tween, builds a target from _e's position and starts
 * iTween.MoveTo on _g. Each also sets two timestamps: _timeMoving marks when the tween ends (read
 * by _isMoving) and _time marks when landing is allowed (read by CanFloor).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace SYSALIN
{
    public class NUnitHit_iTween : SBaseUI
    {
        public Transform _e;
        /// <summary>
        /// One queue shared by all instances; Dispose only empties it and leaves the pooled
        /// GameObjects alive.
        /// </summary>
        private static Queue<NUnitHit_iTween> _data = new Queue<NUnitHit_iTween>();
        /// <summary>
        /// Time after which CanFloor is true: now plus min(hitFly_time, 0.4) in HitFly, and now
        /// plus 0.4 in the other two Hit methods.
        /// </summary>
        float _time = 0f;
        /// <summary>
        /// End time of the current tween; Stop sets it to 0, so _isMoving reads false afterwards.
        /// </summary>
        float _timeMoving = 0f;
        public bool _isAir = false;
        public Vector3 _forward;
        /// <summary>
        /// 飞行播放时的高度
        /// </summary>
        float _airH = 0;
        public static NUnitHit_iTween GetNew(Transform e)
        {
            // A reused instance is reactivated and given the new Transform; a fresh one from
            // Create is not activated here.
            if (_data.Count > 0) {
                NUnitHit_iTween b = _data.Dequeue();
                b._e = e;
                b._g.SetActive(true);
                return b;
            }
            return Create(e);
        }
        public static void Dispose()
        {
            _data.Clear();
        }
        public void Recycle()
        {
            _g.SetActive(false);
            _data.Enqueue(this);
        }
        static NUnitHit_iTween Create(Transform e)
        {
            GameObject a = new GameObject("_hitFly");
            NUnitHit_iTween b = a.AddComponent<NUnitHit_iTween>();
            b._e = e;
            return b;
        }
        public bool CanFloor()
        {
            return _time < Time.time;
        }
        public bool _isMoving()
        {
            return _timeMoving > Time.time;
        }
        /// <summary>
        /// A null item falls back to HitFly_Dead. Example: a at the origin, _e at (3,0,4),
        /// hitDirection 0, hitFly 2, hitFly_y 1 gives c=(3,0,4), normalized (0.6,0,0.8), so the
        /// offset is (1.2,1,1.6) and the target is _e's position plus that offset.
        /// </summary>
        public void HitFly(Transform a, UD_Item_Base d)
        {
            if (d == null) {
                HitFly_Dead(a);
                return;
            }
            _t.position = _e.position;
            // Stopping first keeps the old tween from competing with the new one and resets
            // _timeMoving before it is set again.
            Stop();
            Vector3 c;
            if (d.hitDirection == 1) {
                c = a.forward;
            } else {
                c = _e.position - a.position;
            }
            // Flattening keeps the push horizontal. If a and _e share x and z, the normalized
            // vector is zero and only hitFly_y lifts the object.
            c.y = 0;
            Vector3 b = c.normalized * d.hitFly;
            b.y += d.hitFly_y;
            // Stored before the position is added, so _forward holds the offset and not the world
            // target.
            _forward = b;
            b = b + _e.position;
            Hashtable h = new Hashtable();
            h.Add("easeType", iTween.EaseType.easeOutSine);
            h.Add("time", d.hitFly_time);
            h.Add("x", b.x);
            h.Add("y", b.y);
            h.Add("z", b.z);
            _timeMoving = Time.time + d.hitFly_time;
            _isAir = true;
            _time = Time.time + Mathf.Min(d.hitFly_time, 0.4f);
            iTween.MoveTo(_g, h);
        }
        public void HitFly_Dead(Transform a)
        {
            if (_t == null || _e == null) {
                return;
            }
            _t.position = _e.position;
            Stop();
            Vector3 c = _e.position - a.position;
            c.y = 0;
            Vector3 b = c.normalized * 2;
            b.y += .5f;
            _forward = b;
            b = b + _e.position;
            Hashtable h = new Hashtable();
            h.Add("easeType", iTween.EaseType.easeOutSine);
            h.Add("time", .2f);
            h.Add("x", b.x);
            h.Add("y", b.y);
            h.Add("z", b.z);
            _timeMoving = Time.time + .2f;
            _isAir = true;
            _time = Time.time + .4f;
            iTween.MoveTo(_g, h);
        }
        /// <summary>
        /// 空中控制
        /// </summary>
        public void HitAir(Transform a, float power)
        {
            _t.position = _e.position;
            float h1;
            float t;
            // While a tween is still running, a short 0.1s hop aims at _airH + power + 0.3 but
            // never below current height + 0.1. Example: _airH 1, power 0.5 gives 1.8; at y 2 it
            // becomes 2.1.
            if (_isMoving()) {
                t = 0.1f;
                h1 = _airH + power + 0.3f;
                if (_e.position.y > h1) {
                    h1 = _e.position.y + 0.1f;
                }
            } else {
                // From rest, a 0.3s rise of power above the current height, which is saved as the
                // new _airH.
                t = 0.3f;
                h1 = _e.position.y + power;
                _airH = _e.position.y;
            }
            Stop();
            Hashtable h = new Hashtable();
            h.Add("easeType", iTween.EaseType.easeOutSine);
            h.Add("time", t);
            // Only y is given, so the tween changes height and leaves x and z as they are.
            h.Add("y", h1);
            _timeMoving = Time.time + t;
            _isAir = true;
            _time = Time.time + .4f;
            iTween.MoveTo(_g, h);
        }
        public void Stop()
        {
            iTween.Stop(_g);
            _timeMoving = 0;
        }
    }
}

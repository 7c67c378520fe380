/*
 * Places the camera at the target plus the offset rotated by the static yaw _camAngle, then looks
 * at the target, in whichever Unity callback updateMode selects. A static ease-out-back helper
 * sits alongside it.
 */
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 玩家相机：保持与目标的偏移跟随目标；_camAngle 为相机绕Y轴的朝向，摇杆方向按它旋转
    /// </summary>
    public class NPlayerCamera : MonoBehaviour
    {
        public enum UpdateMode
        {
            Update,
            FixedUpdate,
            LateUpdate,
        }

        public static NPlayerCamera I;
        public static Quaternion _camAngle = Quaternion.identity;
        public UpdateMode updateMode = UpdateMode.LateUpdate;
        public Transform _target;
        public Vector3 _offset = new Vector3(0, 8, -8);

        void Awake()
        {
            I = this;
            // Only the yaw is kept, so the camera's scene pitch does not tilt the offset.
            _camAngle = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        }

        void OnDestroy()
        {
            if (I == this)
                I = null;
        }

        void Follow(UpdateMode mode)
        {
            if (mode != updateMode || _target == null)
                return;
            // With the default offset (0, 8, -8) and zero yaw, the camera sits 8 units up and 8
            // units behind the target.
            transform.position = _target.position + _camAngle * _offset;
            transform.LookAt(_target);
        }

        void Update() { Follow(UpdateMode.Update); }
        void FixedUpdate() { Follow(UpdateMode.FixedUpdate); }
        void LateUpdate() { Follow(UpdateMode.LateUpdate); }
    }

    public class NEasing
    {
        /// <summary>
        /// 先越过终点再回到终点
        /// </summary>
        public static float easeOutBack(float start, float end, float value)
        {
            // Value 0 gives start and value 1 gives end. In between, the curve overshoots end by
            // about 10% of the range, peaking near value 0.58.
            float s = 1.70158f;
            end -= start;
            value = value - 1;
            return end * (value * value * ((s + 1) * value + s) + 1) + start;
        }
    }
}

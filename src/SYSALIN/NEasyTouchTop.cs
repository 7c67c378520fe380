using UnityEngine;
using UnityEngine.UI;
using SYSALIN;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;

namespace SYSALIN
{
    public class NEasyTouchTop : SBaseUI
    {
        void OnDestroy()
        {
            I = null;
            _BtnClick = null;
        }
        public static NEasyTouchTop I = null;

        public static bool _btnAttackDown;

        public ETCJoystick _joystick;
        public static bool _isTouch;
        public static float _x;
        public static float _y;

        public override void Awake()
        {
            base.Awake();
            I = this;
            Init_Joystick();
        }
        public void Init_Joystick()
        {
            _joystick = this._t.GetComponent<ETCJoystick>();
            _joystick.onTouchStartMy.AddListener(this.onTouchStart);
            _joystick.onTouchUp.AddListener(this.onTouchUp);
            _joystick.onMove.AddListener(this.onMove);
            _joystick.onMoveEnd.AddListener(this.onMoveEnd);
        }
        void onTouchStart()
        {
            _isTouch = true;
        }
        void onTouchUp()
        {
            _isTouch = false;
        }
        void onMoveEnd()
        {
            _x = 0;
            _y = 0;
        }
        void onMove(Vector2 move)
        {
            // Moving also sets the touch flag, so _isTouch is true while the stick moves even if
            // no touch-start arrived.
            _isTouch = true;
            _x = move.x;
            _y = move.y;
        }
        public static Action<int> _BtnClick;

        public static void BtnClick(int n)
        {
            if (I == null)
                return;
            I.BtnClick0(n);
        }
        void BtnClick0(int n)
        {
            if (NPlayerCamera.I == null)
                return;
            // Only the missing NUnitBase component is checked here. NPlayerCamera.I._target itself
            // must already be set.
            var _player = NPlayerCamera.I._target.GetComponent<NUnitBase>();
            if (_player == null)
                return;
            // Button numbers are offset by 101. For example, n = 103 calls AttackSkill(2, false)
            // and n = 102 calls AttackSkill(1, false).
            if (n == 101)
            {
                _player._ua.AttackNormal();
            }
            else
            {
                _player._ua.AttackSkill(n - 101, false);
            }
        }

        public void Init()
        {
        }
    }
}

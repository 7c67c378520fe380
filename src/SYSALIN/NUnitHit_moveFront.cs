/*
 * Pushes unit _p forward over a fixed time, one step per fixed update. Start loads the distance
 * and duration from a move item, UpdateMy spends one Time.fixedDeltaTime of the remaining time per
 * call, and Clear ends the push early.
 */
using UnityEngine;

namespace SYSALIN
{
    public class NUnitHit_moveFront
    {
        public NUnitBase _p;

        Vector3 _p_moveSp = Vector3.zero;

        float _ac_move;
        float _ac_moveTimeLeft = 0;
        float _ac_moveTimeT;
        public NUnitHit_moveFront(NUnitBase p)
        {
            _p = p;
        }
        public void Start(UD_Item_move d)
        {
            // Without _cc the push is never armed, so UpdateMy stays idle.
            if (_p._cc == null) {
                return;
            }
            _ac_moveTimeT = d._moveTime;
            _ac_move = d.move;
            _ac_moveTimeLeft = _ac_moveTimeT;
        }
        public void Clear()
        {
            _ac_moveTimeLeft = 0;
        }
        public void UpdateMy()
        {
            if (_ac_moveTimeLeft <= 0) {
                return;
            }
            _ac_moveTimeLeft -= Time.fixedDeltaTime;
            // Each step moves move * dt / duration. Example: move 3, duration 0.5, dt 0.02 gives
            // 0.12 per step, about 3 units over 25 steps.
            _p_moveSp = _ac_move * (Time.fixedDeltaTime / _ac_moveTimeT) * _p._t.forward.normalized;
            // The vertical part is replaced with a downward step of NUnitHit._gravity * dt.
            _p_moveSp.y = -NUnitHit._gravity * Time.fixedDeltaTime;
            _p.CC_Move(_p_moveSp);
        }
    }
}

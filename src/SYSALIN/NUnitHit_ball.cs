/*
 * Pools physics balls whose rigidbodies carry launched units. GetNew reuses a queued ball or
 * instantiates the hitBall prefab, which is loaded once, and Recycle queues the ball again. Each
 * launch places the ball at the unit and pushes it with a force.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN {
  //物理道具
  public class NUnitHit_ball:SBaseUI {
    static Queue<NUnitHit_ball> _data = new Queue<NUnitHit_ball>();
    static GameObject _oBall;
    public Rigidbody _rb;
    public int _N;
    public static NUnitHit_ball GetNew() {
      if (_data.Count>0) {
        return _data.Dequeue();
      }
      return Create();
    }
    public static void Dispose() {
      _data.Clear();
      _oBall = null;
    }
    public void Recycle() {
      _N = 0;
      _data.Enqueue(this);
    }
    public static NUnitHit_ball Create() {
      if (_oBall == null) {
        _oBall = Resources.Load<GameObject>("War/Prefab/hitBall");
      }
      
      var a = Instantiate(_oBall);
      a.name = "_hitBall";

      NUnitHit_ball e = a.GetComponent<NUnitHit_ball>();
      if (e == null) {
        e = a.AddComponent<NUnitHit_ball>();
      }
      e._rb = a.GetComponent<Rigidbody>();
      
      e._t = a.transform;
      e._g = a;
      
      return e;
    }
    bool CheckSpeed(NUnitBase d) {
      // Above 6 units of ground height no lift is given: HitAir then does nothing and HitFly
      // pushes only sideways.
      if (d._groundH > 6) { return false; }
      // _N counts launches since the last recycle, and each one adds 0.3 of downward speed, so the
      // third gives -0.9. If the ball already falls faster than 1, only its vertical velocity is
      // kept.
      _N++;
      if (!_rb.IsSleeping()) {
        float ySp = -0.3f * _N;
        if (_rb.velocity.y < -1) {
          _rb.velocity = new Vector3(0, _rb.velocity.y, 0);
        }
        else {
          _rb.velocity = new Vector3(0, ySp, 0);
        }
      }
      return true;
    }
    public void HitAir(Transform a, NUnitBase d,float power) {
      if (!CheckSpeed(d)) { return; }
      _t.position = d._t.position;
      Vector3 forceN = Vector3.up;
      forceN.y = power * 110;
     
      _rb.AddForce(forceN, ForceMode.Force);
    }
    
   
    public void HitFly(Transform a, NUnitBase d,UD_Item_Base ud) {
      _t.position = d._t.position;
      Vector3 moveDirection;
      if (ud.hitDirection == 1) {
        moveDirection = a.forward;
      } else {
        moveDirection = d._t.position - a.position;
      }
      moveDirection.y = 0;
      // The horizontal force is hitFly times 40 along the flattened direction; the vertical force
      // is hitFly_y times 110.
      moveDirection = ud.hitFly * 40 * moveDirection.normalized;
      moveDirection.y += ud.hitFly_y * 110;
      if (!CheckSpeed(d)) {
        moveDirection.y = 0;
      }
      _rb.AddForce(moveDirection, ForceMode.Force);
    }
  }
}

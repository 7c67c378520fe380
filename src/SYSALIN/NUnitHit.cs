/*
 * Moves a struck unit on the fixed step. NUnitHit owns one handler per reaction; each Start call
 * arms a handler and records the reaction type. UpdateMy advances that handler and then the launch
 * handler, except while a drag is still running. The handlers move the unit through its
 * CharacterController, adding gravity, and a launch blocks the unit's own movement by raising a
 * counter on the current action and lowering it on landing. A separate launch variant follows a
 * pooled physics ball instead of a tween.
 */
using UnityEngine;

namespace SYSALIN
{
  #region ----------------------2受击相关------------------------
  public enum NEmHitType {
    hitBackMove,//后退
    hitBackShock,//震动后退
    moveFront,//前进
    hitAir,
    hitFly,
    hitFollow,
  }
 
  public class NUnitHit {
    public NEmHitType _hitType;
    public static float _gravity = 9.8f;
    public NUnitBase _u;
    public NUnitHit_hitBackMove _hitBackMove;
    public NUnitHit_hitBackShock _hitBackShock;
    public NUnitHit_moveFront _moveFront;
    public NUnitHit_hitFly _hitFly;
    public NUnitHit_hitFollow _hitFollow;
    public NUnitHit(NUnitBase p) {
      _u = p; 
      _hitBackMove = new NUnitHit_hitBackMove(_u);
      _hitBackShock = new NUnitHit_hitBackShock(_u);
      _moveFront = new NUnitHit_moveFront(_u);
      _hitFly = new NUnitHit_hitFly(_u);
      _hitFollow = new NUnitHit_hitFollow(_u);
    }
    public void Dispose(){
    }
    public bool IsAir() {
      return _hitFly._isPlaying;
    }
    public void Clear() {
      _hitFly.Clear();
      _hitBackMove.Clear();
      _hitBackShock.Clear();
      _moveFront.Clear();
      _hitFollow.Clear();
    }
    //更新某些人
    public void UpdateMy() {
      switch (_hitType) {
        case NEmHitType.hitBackMove:
          _hitBackMove.UpdateMy();
          break;
        case NEmHitType.hitBackShock:
          _hitBackShock.UpdateMy();
          break;
        case NEmHitType.moveFront:
          _moveFront.UpdateMy();
          break;
        case NEmHitType.hitAir:
        case NEmHitType.hitFly:
          break;
        case NEmHitType.hitFollow:
          _hitFollow.UpdateMy();
          // Returns so a dragged unit is not also moved by the launch logic; after the drag a
          // launched unit flies on.
          if (_hitFollow.IsPlaying()) { return; }
          break;
      }
      _hitFly.UpdateMy();
    }
    public void Start_BackMove(NUnitBase aUnit, UD_Item_Base d) {
      _hitBackMove.Start(aUnit,d);
      _hitType = NEmHitType.hitBackMove;
    }
    public void Start_BackShock(NUnitBase aUnit, UD_Item_Base d) {
      _hitBackShock.Start(aUnit, d);
      _hitType = NEmHitType.hitBackShock;
    }
    public void Start_Front(UD_Item_move d) {
      _moveFront.Start( d);
      _hitType = NEmHitType.moveFront;
    }


    public void Start_HitFly(NUnitBase aUnit, UD_Item_Base d) {
      // A launch is refused while the unit is being dragged.
      if (_hitFollow.IsPlaying()) { return; }
      
      _hitFly.HitFly(aUnit, d);
      _hitType = NEmHitType.hitFly;
    }
    public void Start_HitAir(NUnitBase aUnit, float power) {
      _hitType = NEmHitType.hitAir;
    }
    public void Start_hitFollow(Transform a, UD_Item_Base d) {
      _hitFollow.Start(a,d);
      _hitType = NEmHitType.hitFollow;
    }
  }
  //单位直线移动
  public class NUnitHit_hitBackMove {
    public NUnitBase _u;
    Vector3 _p_moveSp = Vector3.zero;
    //------------------------------
    float _ac_back;
    float _ac_backTimeLeft;
    float _ac_backTimeT;

    Vector3 _ac_direction = Vector3.zero;

    public NUnitHit_hitBackMove(NUnitBase p) {
      _u = p;
    }
    public void Start(NUnitBase aUnit, UD_Item_Base d) {
      if (_u._cc == null) { return; }
      // The push lasts 16 frames at 60 fps, about 0.27 s, and the action blocks the unit's own
      // movement for the same time.
      float tTime = 16f / 60;
      Vector3 direction;
      // hitDirection 1 pushes along the attacker's facing; any other value pushes directly away
      // from the attacker.
      if (d.hitDirection == 1) {
        direction = aUnit._t.forward;
      }else {
        direction = _u._t.position - aUnit._t.position;
        direction = direction.normalized;
      }
      
      _ac_backTimeT = tTime;
      _ac_back = d.hitBackMove;
      _ac_direction = direction;
      _ac_backTimeLeft = _ac_backTimeT;
      _u._ua._action.AddTime_NotCan_Move(tTime);
    }
    public void Clear() {
      _ac_backTimeLeft = 0;
    }
    public void UpdateMy() {
      if (_ac_backTimeLeft <= 0) { return; }

      _ac_backTimeLeft -= Time.fixedDeltaTime;
      // Each step moves hitBackMove times 0.1 along the direction, scaled by eased progress that
      // rises from 0 toward 1 as the time runs out. The move is not multiplied by the step length.
      _p_moveSp = _ac_back * 0.1f * _ac_direction * NEasing.easeOutBack(0, 1,1-  _ac_backTimeLeft/ _ac_backTimeT);
      // Each step also pulls down by one step of gravity.
      _p_moveSp.y = -NUnitHit._gravity * Time.fixedDeltaTime;
      _u.CC_Move(_p_moveSp);
    }
  }
  public class NUnitHit_hitBackShock {
    public NUnitBase _p;
    //------------------------------
    float _ac_back;
    int _p_ac_backN;
    Vector3 _ac_direction = Vector3.zero;

    Vector3 _p_moveSp = Vector3.zero;
    public NUnitHit_hitBackShock(NUnitBase p) {
      _p = p;
     
    }
    //------------------------------------
    public void Start(NUnitBase aUnit, UD_Item_Base d) {
      if (_p._cc == null) { return; }
      
      Vector3 direction;
      if (d.hitDirection == 1) {
        direction = aUnit._t.forward;
      } else {
        direction = _p._t.position - aUnit._t.position;
        direction = direction.normalized;
      }
      _ac_back = d.hitBackShock;
      _ac_direction = direction;
      // Seven fixed steps: step 7 moves forward, 6 moves back at half speed, 5 stays still and 4
      // to 1 move forward. With hitBackShock 1 and a 0.02 s step, forward steps move 0.12 and the
      // back step 0.06, a net 0.54.
      _p_ac_backN = 7;
    }
    public void Clear() {
      _p_ac_backN = 0;
    }
    public void UpdateMy() {
      if (_p_ac_backN <= 0) { return; }

      _p_moveSp = Vector3.zero;
      switch (_p_ac_backN) {
        case 1:
        case 2:
        case 3:
        case 4:
        case 7:
          _p_moveSp += _ac_back * 6 * _ac_direction * Time.fixedDeltaTime;
          break;
        case 6:
          _p_moveSp += _ac_back * 3 * _ac_direction * Time.fixedDeltaTime * -1;
          break;
        case 5:
          break;
      }
      
      _p_ac_backN--;
      // Gravity is added only on steps that move, so the still step makes no controller call.
      if (_p_moveSp != Vector3.zero) {
        _p_moveSp.y = -NUnitHit._gravity * Time.fixedDeltaTime;
        _p.CC_Move(_p_moveSp);
      }
      
    }
  }

  public class NUnitHit_hitFly {
    public NUnitBase _u;
    public NUnitHit_iTween _iTween;
    public bool _isPlaying;
    public float gt;
    Vector3 moveDirection = Vector3.zero;
    public bool _grounded = true;
    public NUnitHit_hitFly( NUnitBase u) {
      _u = u;
    }
    public void Clear() {
      if (_iTween != null) { _iTween.Stop(); }
      Sky_End();
    }
    public void HitFly(NUnitBase aUnit,UD_Item_Base d) {
      if (_u._isStop) { return; }
      Sky_Start();
      _iTween.HitFly( aUnit._t, d);
    }
    public void HitAir(NUnitBase aUnit,float power) {
      if (_u._isStop) { return; }
      Sky_Start();
      _iTween.HitAir(aUnit._t, power);
    }
    void Sky_Start() {
      if (_iTween == null) {
        _iTween =  NUnitHit_iTween.GetNew(_u.transform);
      }

      // The guard keeps the no-move counter to one increment per flight, matched by the single
      // decrement in Sky_End.
      if (_isPlaying) { return; }
      _u.SetFlyLayer(true);
      _grounded = false;
      _isPlaying = true;
      // Keeps 70% of the fall speed carried over from a previous flight.
      gt *= 0.7f;

      //受击浮空禁止自主移动
      _u._ua._action._NotCan_Move++;
    }
    void Sky_End() {
      if (!_isPlaying) { return; }
      _u.SetFlyLayer(false);
      _isPlaying = false;
      // The tween is returned and dropped, so the next launch obtains a new one.
      _iTween.Recycle();
      _iTween = null;
      _u._ua._action._NotCan_Move--;
    }
    void HitFlyFloor() {
    }
    public void UpdateMy() {
      if (!_isPlaying) {
        // With no flight under way, the handler continues only when an airborne unit still has a
        // tween.
        if (_u._cc.isGrounded|| _iTween==null ) { return; }
      }
      // While the tween moves, the unit is dragged to the tween's position each step. Once the
      // unit is grounded and the tween allows landing, the tween is stopped instead.
      if (_iTween._isMoving()) {
        //遇到地板

        if (_u._cc.isGrounded && _iTween.CanFloor()) {
          _iTween.Stop();
        }
        else {
          if (_iTween._t == null|| _u._t==null) { return; }
          moveDirection = _iTween._t.position - _u._t.position;
          _u.CC_Move( moveDirection);
          return;
        }

      }
      else if (_u._cc.isGrounded) {
        if (_iTween._isAir) {
          _iTween._isAir = false;
          HitFlyFloor();
        }

        moveDirection = Vector3.zero;
        if (!_grounded) {
          _grounded = true;
        }
        else {
          Sky_End();
        }
      }
      else if (_iTween._isAir) {
        // Drift decays to 65% per step: a forward of 10 adds 6.5, then 4.2, then 2.7 to horizontal
        // motion.
        _iTween._forward *= 0.65f;
        moveDirection.x += _iTween._forward.x;
        moveDirection.z += _iTween._forward.z;

      }
      
      moveDirection *= Time.fixedDeltaTime;

      if (_u._cc.isGrounded) {
        gt = 0;
        Sky_End();
      }
      else {
        // gt grows by three steps' worth each step, so downward speed rises the longer the unit is
        // airborne. Touching ground resets gt and ends the flight.
        gt += Time.fixedDeltaTime * 3f ;
        moveDirection.y -= NUnitHit._gravity * gt * Time.fixedDeltaTime;
      }

      
      _u.CC_Move(moveDirection);
    }
  }

  public class NUnitHit_hitFly_Phy {
    public NUnitBase _p;
    public NUnitHit_ball _iTween;
    public bool _isPlaying;
    public float gt;
    float _checkTime;
    float _checkTimeS;
    Vector3 moveDirection = Vector3.zero;
    public bool _grounded = true;
    public NUnitHit_hitFly_Phy(NUnitBase p) {
      _p = p;
    }
    public void Clear() {
      Sky_End();
    }
    public void HitFly(NUnitBase aUnit, UD_Item_Base d) {
      if (_p._isStop) { return; }
      Sky_Start();
      if (_iTween == null) {
        _iTween = NUnitHit_ball.GetNew();
      }
      
      _iTween.HitFly(aUnit._t, _p,d);
      // Two seconds must pass before ground proximity can end the flight.
      _checkTimeS = Time.time + 2;
    }
    public void HitAir(NUnitBase aUnit, float power) {
      if (_p._isStop) { return; }
      Sky_Start();
      if (_iTween == null) {
        _iTween = NUnitHit_ball.GetNew();
      }
      _iTween.HitAir(aUnit._t, _p, power);
      _checkTimeS = Time.time + 2;
    }
    void Sky_Start() {
      _p.SetFlyLayer(true);
      _grounded = false;
      _isPlaying = true;
      gt *= 0.7f;
    }
    void Sky_End() {
      if (!_isPlaying) { return; }
      _p.SetFlyLayer(false);
      _isPlaying = false;
    }
    void HitFlyFloor() {
      
    }
    public void UpdateMy() {
      if (_iTween == null) {
        return;
        
      }
      // A sleeping rigidbody ends the flight at once and returns the ball to the pool.
      if ( _iTween._rb.IsSleeping()) {
        _iTween.Recycle();
        _iTween = null;
        Sky_End();
        return;
      }

      // Ground height is sampled at most every 0.3 s; after the grace period, a height below 0.1
      // counts as landed.
      if (_checkTime < Time.time) {
        _p.GetGroudHight();
        if (_p._groundH < 0.1f && _checkTimeS < Time.time) {
          _iTween.Recycle();
          _iTween = null;
          Sky_End();
          return;
        }
        
        _checkTime = Time.time + 0.3f;
      }



      // The unit moves by its whole offset from the ball, so it tracks the ball each step.
      moveDirection = _iTween._t.position-_p._t.position;

      _p.CC_Move(moveDirection);
    }
  }

  //跟踪
  public class NUnitHit_hitFollow {
    public NUnitBase _p;
    public Transform _a;
    float _ac_time;
    Vector3 _p_moveSp;
    public Vector3 _posXZ;
    public NUnitHit_hitFollow(NUnitBase p) {
      _p = p;
    }
    public void Start(Transform a,UD_Item_Base d) {
      _a = a;
      // Keeps the offset from the dragging transform, height included, for hitFollow seconds.
      _posXZ = _p._t.position - a.position;
      _ac_time = Time.time + d.hitFollow;
    }
    public void Clear( ) {
      // Setting the end time in the past stops UpdateMy and makes IsPlaying false at once.
      _ac_time = Time.time-1;
    }
    public bool IsPlaying() {
      return _ac_time > Time.time;
    }
    public void UpdateMy() {
      if (_ac_time < Time.time) { return; }
      _p_moveSp =_a. position+ _posXZ - _p._t.position;
      _p.CC_Move(_p_moveSp);
    }
  }
  #endregion
}

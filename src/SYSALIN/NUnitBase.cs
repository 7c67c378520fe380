/*
 * Drives one battle unit on its GameObject. Init, run once, finds the model, box and hud children,
 * adds the animator component, wires movement callbacks to the current action and builds the hit
 * handler. Each frame, Update fades the hit flash. For a living unit it also runs joystick or
 * navigation movement plus registered per-frame callbacks, and it switches to an idle animation
 * once a scheduled delay has passed. FixedUpdate advances the animator logic and any knockback or
 * launch movement. The current action decides whether the unit may move, steer or path toward a
 * target while attacking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZEx;
using ZQTools;

namespace SYSALIN {
  //逻辑单元
  public class NUnitBase: MonoBehaviour {
    //---------------------------------------------------------
    public int ID;
    //-------------------
    public GameObject _g;
    public Transform _t;
    //-------------------
    public NUnitData _data; 
    public NUnitHit _hit;
    //-------------------
    public float _follow_dis;
    public float _attack_dis;
    public float _near_dis;

    //动作
    public NUnitAnimator _ua; 
    public Transform _model;
    /// <summary>
    /// _enableWaitIdle and _waitIdleTime form a one-shot timer that CheckWaitIdle consumes.
    /// </summary>
    bool _enableWaitIdle;
    float _waitIdleTime;
    public NUA_Action Action { get { return _ua._action; } }//动作逻辑
    
    //受击         
    public bool _hasBeHitEf;
    SkinnedMeshRenderer[] _render;
    bool _hitEf_initEnd;
    bool _blnHitEf;
    /// <summary>
    /// _hitX1 is the flash strength written to the _Fresnel shader value; a hit sets it to
    /// _hitX1_Max and it counts down to _hitX1_Min.
    /// </summary>
    public static float _hitX1_Min;
    public static float _hitX1_Max = 0.7f;
    public float _hitX1;
    public float _hitX2 = 0.3f;
    
  
    //-------------------------------------------
    public void Init(NUnitData ud) {
      // A set transform means Init already ran, so a second call keeps the first data and ID.
      if (_t != null) { return; }
      ID = NWar.GetNewID();
      _t = transform;
      _g = gameObject;
      _data = ud;
      // Each action gets its end markers once, and its clip the start and end events.
      foreach (var ac in ud._data.Values) {
        if (!ac.IsInitDatas) { ac.InitDatas(); }
        UD_Clip.Get(ac, c => { });
      }
      
      // Order matters: the animator lookup needs _t, _ua.Init_Play needs the animator, and Update
      // and FixedUpdate use the _ua, _move and _hit objects created here.
      Init_Animator();
      Init_Rigidbody();
      Init_Move();
      _ua.Init_Play();
      _hit = new NUnitHit(this);
    }
    //其他Unit初始化完成后
    public void InitEnd() {
      _move.InitEnd();
    }
    //战斗结束
    public void ClearOnWarEnd() {
      if (_g == null) { return; }
      _g.SetActive(false);
    }

    //对象池回收时清数据
    public void ResetRecycle() {
      ResetShader();
    }
    //创建Animator
    public void Init_Animator() {
      _model = _t.Find("model");
      _ua = _model.gameObject.AddComponent<NUnitAnimator>();
      _ua.Init(this);
    }


    //延迟播放待机
    public void SetWaitIdleTime(float t){
      // This only pushes the deadline later. At Time.time 10 with a deadline of 10.5, a 0.1 s
      // request is ignored, while a 1 s request moves the deadline to 11.
      if (_waitIdleTime > Time.time + t) { return; }
      _waitIdleTime = Time.time + t;
      _enableWaitIdle = true;
    }
    private void CheckWaitIdle() {
        // Fires once per deadline; a unit still auto-moving consumes the timer without changing
        // animation.
        if (_enableWaitIdle && _waitIdleTime < Time.time) {
            _enableWaitIdle = false;
            if (!IsMoving) {
                // From idle2 the unit crossfades to armDown instead of going straight to idle.
                if (_ua._curAcHash == NUA.H_idle2) {
                    _ua.Ac_CrossFade(NUA.H_armDown, 0.1f);
                } else if (_ua._action.CanWaitIdle()) {
                    _ua.Ac_CrossFade(NUA.H_idle, 0.1f);
                }
            }
        }
    }
    //初始化受击效果
    public void InitBeHitEffect() {
      if (!_hasBeHitEf) { return; }
      if (_render != null) { return; }
      // Only direct children of the model are searched, so renderers nested deeper get no hit
      // flash.
      List<SkinnedMeshRenderer> ds = new List<SkinnedMeshRenderer>();
      SkinnedMeshRenderer d;
      foreach (Transform p in _model) {
        d = p.GetComponent<SkinnedMeshRenderer>();
        if (d != null) {
          ds.Add(d);
        }
      }
      _render = ds.ToArray();
      // Clears any flash values before the effect is marked ready.
      Reset0_BeHitEf();
      _hitEf_initEnd = true;
    }
    //刷新受击shader
    public void Update_BeHitShader() {
      if (!_blnHitEf) { return; }
      // The three subtractions make the flash fade at three times real time: from 0.7 it passes 0
      // after about 0.23 s.
      _hitX1 -= Time.deltaTime;
      _hitX1 -= Time.deltaTime;
      _hitX1 -= Time.deltaTime;
      // Once below the minimum, the strength is pinned to 0 and written a last time by the loop
      // below.
      if (_hitX1 < _hitX1_Min) {
        _hitX1= 0;
        _blnHitEf = false;
      }
      for (int i = 0; i < _render.Length; i++) {
        _render[i].material.SetFloat("_Fresnel", _hitX1);
      }
    }
    //受击效果
    public void BeHitEffetct() {
      // Does nothing until InitBeHitEffect has gathered the renderers.
      if (!_hitEf_initEnd) { return; }
      if (!_hasBeHitEf) { return; }

      _hitX1 = _hitX1_Max;
      for (int i = 0; i < _render.Length; i++) {
        _render[i].material.SetFloat("_Fresnel", _hitX1);
      }
      _blnHitEf = true;
    }
    public void ResetShader() {
      if (!_hitEf_initEnd) { return; }
      Reset0_BeHitEf();
    }
    //还原受击效果
    private void Reset0_BeHitEf() {
      Material m;
      for (int i = 0; i < _render.Length; i++) {
        // A destroyed renderer is skipped; the ones after it are still reset.
        if (_render[i] == null) { continue; }
        m = _render[i].material;
        m.SetColor("_FresnelColor", Color.red);
        m.SetFloat("_Fresnel", 0);
        m.SetFloat("_Power", 1.0f);
      }
    }
    //------------------------------------------
    public void Init_VALRETEC() {
    }
    //-------------------------------------------
    //控制方式
    public bool IsActived = true;
    public NMoveNavAgent _move;
    public NMoveNavAgent_Joystick _moveJoystick;
    public bool _isStop=true;
    public System.Action F_Move;
    public System.Action F_Stop;

    public void Init_Move() {

      _move = new NMoveNavAgent(_g);
      _moveJoystick = new NMoveNavAgent_Joystick(_move);

      _move.IsNavAgentMove = true;
      // These callbacks route to the current action, which decides whether the unit may move or
      // steer.
      _move.F_CanMove = F_CanMove0;
      _move.F_MoveEnd = F_MoveEnd;
      _move.F_SetMove = F_SetMove;
      _move.F_Move = F_Move0;
      _moveJoystick.F_CanMovePos = F_CanMovePos;

    }
    void F_Move0() {
      if (F_Move != null) { F_Move();  }
    }
    bool F_CanMovePos() {
      return _ua._action.CanMovePos();
    }
    bool F_CanMove0() {
      return _ua._action.CanMove();
    }
    void F_SetMove() {
      _ua.SetMove();
    }
    /// <summary>
    /// Arriving at the nav target schedules idle in 0.1 s before F_Stop is notified.
    /// </summary>
    void F_MoveEnd() {
      AutoMoveStop();
      if (F_Stop != null) { F_Stop(); }
    }
    //控制移动
    public void Update_ControlMove() {
      _moveJoystick.Update_ControlMove( );
    }

    //自动控制
    public void Update_AutoMove() {
      _move.Update_Move();
    }
    //-------------------------------------------
    public void CC_Move(Vector3 v) {
      _cc.Move(v);
    }
   
    //--------------------------------------------
    //自动移动停止
    public void AutoMoveStop(bool isAttack=false) {
      // A stop caused by an attack cancels any pending idle, so idle does not replace the attack
      // animation.
      if (!isAttack) {
        SetWaitIdleTime(0.1f);
      } else {
        _enableWaitIdle = false;
      }
    }


    #region  ---------------------碰撞体 位置相关-----------------------------------
    public Transform _box;
    /// <summary>
    /// Looked up with GetComponent on every access.
    /// </summary>
    public CharacterController _cc { get { return GetComponent<CharacterController>(); } }
    public CapsuleCollider _cap;
    public Transform _hud;
    public bool IsMoving { get { return _move.IsMoving_Auto; } }

    public virtual void MoveToPos(Vector3 nextMovePos) {
      // Ignored while an attack action plays; MoveToPosForce below skips this check.
      if (_ua._action.AcIs_Attack()) { return; }
      _near_dis = 0.1f;
      _move.MoveToPos(nextMovePos, _near_dis);
    }
    public virtual void MoveToPosForce(Vector3 nextMovePos) {
      _near_dis = 0.1f;
      _move.MoveToPos(nextMovePos, _near_dis);
    }

    public float GetDis_XZ(Vector3 a, Vector3 b) {
      // Adds the X and Z differences instead of taking the straight-line distance, and ignores
      // height: (0,0,0) to (3,5,4) gives 7.
      return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z);
    }

    //---------------------------------------------------
    public void Init_Rigidbody() {
      // Expects children named box, carrying a CapsuleCollider, and hud; the capsule is turned
      // into a trigger.
      Transform aBox = _t.Find("box");
      if (aBox == null) {
        Debug.LogError(string.Format("单位未含有box ：{0}", _t.name));
      }
      _box = aBox;
      _cap = aBox.GetComponent<CapsuleCollider>();
      if (_cap == null) {
        Debug.LogError(string.Format("单位box未含有CapsuleCollider：{0}", _t.name));
      }
      _cap.isTrigger = true;
      _hud = _t.Find("hud");
      if (_hud == null) {
        Debug.LogError(string.Format("单位未含有hud ：{0}", _t.name));
      }
    }
    public float GetCapRadius( ) {
      // 0.2 is the fallback radius when no capsule was found.
      if (_cap == null) { return 0.2f; }
      return _cap.radius;
    }
    //获取受击点
    public Vector3 GetBeHitPos() {
      Vector3 p = _t.position;
      if (_cap != null) {
        // The capsule center is a local offset, added here unrotated to the world position.
        p += _cap.center;
      }
      return p;
    }
    //获取攻击打击点
    public Vector3 GetHitAimPos() {
      if (_cap != null) {
        // Returns the capsule center jittered by up to 12% of the capsule height vertically and
        // 20% of its radius horizontally. The result is relative to the unit, not a world
        // position, and is zero without a capsule.
        Vector3 pos = new Vector3( );
        float r = _cap.radius * 0.2f;
        pos += _cap.center;
        pos.y += UnityEngine.Random.Range(_cap.height * -0.12f, _cap.height * 0.12f);
        pos.x += UnityEngine.Random.Range(-r, r);
        pos.z += UnityEngine.Random.Range(-r, r);
        return pos;
      }
      return Vector3.zero;
    }
    
    public void SetFlyLayer(bool b ) {
    }
    #endregion
    #region 其他
    //-------------------
    public const float _airborneThreshold = 0.4f;
    public float _groundH;
    public RaycastHit _groundHit = new RaycastHit();
    Ray _groundRay = new Ray();
    public void GetGroudHight() {
      // The cast starts 0.4 plus the radius above the feet. With ground at the feet the hit
      // distance is about 0.4, so _groundH comes out near 0.
      _groundRay.origin = _t.position + Vector3.up * (_airborneThreshold + _cap.radius);
      _groundRay.direction = Vector3.down;
      // Nothing below within 8 units reads as the greatest height a hit can give.
      if (!Physics.SphereCast(_groundRay, _cap.radius, out _groundHit, 8f, NLayer._Ground)) {
        _groundH = 8f - _airborneThreshold;
        return;
      }
      _groundH = _groundHit.distance - _airborneThreshold;
    }

    public bool _isControl;
    public int _canControl;
    public bool _isDead = false;
    public bool _isWuDi=false;
    public bool _isBati;
    public bool _isDizzy;

    public bool CanControl() {
            // Any positive _canControl value, or a stopped unit, refuses control.
            if (_canControl > 0 || _isStop) {
                return false;
            }
            return true;
    }

    private void Update() {
      // The hit flash keeps fading on a dead unit; everything after the death check does not run.
      Update_BeHitShader();
      if (_isDead) { return; }
      if (_isControl) {
        Update_ControlMove();
      }

      
      CheckWaitIdle();
      UpdateByNet();
    }
    /// <summary>
    /// Animator logic and the hit movement run on the fixed step.
    /// </summary>
    private void FixedUpdate() {
      _ua.Update_UA();
      _hit.UpdateMy();
    }

    public List<Action> _updateByNet = new List<Action>();
    public void AddUpdateByNet(Action fn) {
      _updateByNet.Add(fn);
    }
    public void UpdateByNet() {
      if (_isDead) { return; }
      Update_AutoMove();
      // The count is re-read on each pass, so callbacks added during the loop run in the same
      // frame. The loop index is the field _ixA1.
      for (_ixA1 = 0; _ixA1 < _updateByNet.Count; _ixA1++) {
        _updateByNet[_ixA1]();
      }
    }
    #endregion

    #region 攻击

    public Func<bool> F_Attack;
    public Func<float,bool> F_IsInAttackRange;
    public Func<float,bool> F_IsInSkillRange;
    public Func<bool> F_CanMove;
    public Func<bool> F_HasAttackAim;
    public Func<NUnitBase> F_FindAttackAim;
    public Func<NUnitBase> F_GetAttackAim_Hate;
    public Func<Vector3> F_GetMapLinePos;
    public Action F_CheckArriveMapLinePos;



    #endregion

    #region 更改
    int _ixA1;
    


    #endregion
  }
}

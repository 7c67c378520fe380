/*
 * Wraps a NavMeshAgent found on or added to a GameObject, with optional hooks for permission to
 * move, movement, end of move and rotation. The agent starts disabled, and InitEnd enables it.
 * MoveToPos sets a destination, and Update_Move ends the move on arrival or pauses the agent while
 * CanMove is false. ChangeMoveControl switches between agent steering and manual Move calls such
 * as the joystick's.
 */
using Poly2Tri;
using RENNOTIA;
using System;
using UnityEngine;
using UnityEngine.AI;
namespace SYSALIN {
	/// <summary>
	/// 寻路路径基类
	/// </summary>
	public class NNavAgent
	{
		public GameObject _g;
		public Transform _t;
		

		public Func<bool> F_CanMove;
		public Action F_Move;
		public Action F_SetMove;
		public bool _isMoveAgent;
		public Action F_MoveEnd;
		public Func<bool> F_CanRotate;

		public float _moveSpeed = 220f;
		public NavMeshAgent _cc;
		public bool IsMoving_Auto;//在巡路中
		public bool IsMoving_Joy;//摇杆移动中
		bool _isStop;//停止

		public const float _rotationSpeed = 30f;
		private Quaternion _f_nextRot;
		public NNavAgent(GameObject g)
		{
			_g = g;
			_t = _g.transform;
			InitPlugins();
		}
		/// <summary>
		/// 场景初始化完成
		/// </summary>
		public void InitEnd()
		{
			_cc.enabled = true;
		}
		public void Stop()
		{
			// Does nothing on a disabled agent. Otherwise it clears the path and disables the
			// agent, firing MoveEnd only if a path move was running.
			if (!_cc.enabled)
			{
				return;
			}
			_cc.isStopped = true;
			_cc.ResetPath();
			_cc.enabled = false;
			if (IsMoving_Auto)
			{
				MoveEnd();
			}
		}
		public bool CanMove()
		{
			if (F_CanMove != null)
			{
				return F_CanMove();
			}
			return true;
		}
		public void Move()
		{
			if (F_Move != null) F_Move();
		}
		public void SetMove()
		{
			if (F_SetMove != null) F_SetMove();
		}
		public void ChangeMoveControl(bool isMoveAgent)
		{
			// Only a switch away from agent steering toggles the agent off and on; switching back
			// only records the mode.
			if (isMoveAgent == _isMoveAgent) return;
			if (_isMoveAgent)
			{
				_cc.enabled = false;
				_cc.enabled = true;
			}
			_isMoveAgent = isMoveAgent;
		}
		/// <summary>
		/// 移动停止
		/// </summary>
		public void MoveEnd()
		{
			IsMoving_Auto = false;
			if (F_MoveEnd != null)
			{
				F_MoveEnd();
			}
		}
		public bool CanRotate()
		{
			if (F_CanRotate != null)
			{
				return F_CanRotate();
			}
			return true;
		}
		public void InitPlugins()
		{
			_cc = _g.GetComponent<NavMeshAgent>();
			if (_cc == null)
			{ //*类似MonoBehaviors的
				// These defaults apply only to a newly added agent; an existing one keeps its own
				// settings.
				_cc = _g.AddComponent<NavMeshAgent>();
				_cc.speed = 6f;
				_cc.acceleration = 13f;
				_cc.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				_cc.angularSpeed = 300f;
			}
			// Kept disabled until InitEnd or a move enables it.
			_cc.enabled = false;
		}
		public virtual void MoveToPos(Vector3 aimPos, float nearDis)
		{
			//*_cc goto aimpos
			if (_cc == null)
			{
				return;
			}
			ChangeMoveControl(true);
			if (!_cc.enabled)
			{
				_cc.enabled = true;
			}

			IsMoving_Auto = true;
			_cc.stoppingDistance = nearDis;
			_cc.destination = aimPos;
		}
		public virtual void Update_Move()
		{
			if (!IsMoving_Auto)
			{
				return;
			}

			if (_cc.pathPending)
			{ //计算路径中...
				return;
			}
			if (_cc.remainingDistance <= _cc.stoppingDistance)
			{//计算剩余距离时停止寻路				
				MoveEnd();
				return;
			}
			// _isStop marks a pause made below when CanMove was false; while set, each frame only
			// rechecks CanMove and resumes. An isStopped set anywhere else ends the move instead.
			if (_isStop)
			{ //【延迟处理】
				if (CanMove())
				{
					_isStop = false;
					_cc.isStopped = false;
				}
				return;
			}
			if (_cc.isStopped)
			{
				MoveEnd();
				return;
			}
			if (!CanMove())
			{
				_isStop = true;
				_cc.isStopped = true;
				return;
			}
			SetMove();
		}
		public void LookRotate(Vector3 v)
		{
			if (CanRotate() && v != Vector3.zero)
			{
				v.y = 0;
				_f_nextRot = Quaternion.LookRotation(v);
				if (_f_nextRot != _t.rotation)
				{
					if (NPlayerCamera.I != null)
					{
						if (NPlayerCamera.I.updateMode == NPlayerCamera.UpdateMode.FixedUpdate)
						{
							// The lerp fraction is frame time times 30 times the step length
							// capped at 0.2; a 0.02 step with a 0.5 vector gives 0.02*30*0.2 =
							// 0.12 of the remaining turn.
							_t.rotation = Quaternion.Lerp(_t.rotation, _f_nextRot, Time.fixedDeltaTime * _rotationSpeed * Mathf.Min(v.magnitude, 0.2f));
						}
						else
						{
							_t.rotation = Quaternion.Lerp(_t.rotation, _f_nextRot, Time.deltaTime * _rotationSpeed * Mathf.Min(v.magnitude, 0.2f));
						}
					}
				}
			}
		}
	}
}

/*
 * Moves a character along a NavMesh path, using the agent only to compute corners and stepping the
 * character by hand with Move, unless IsNavAgentMove hands both calls to the agent-steered base.
 * MoveToPos computes into _path_new and bumps _pathID_new. Update_Move sees the changed id, swaps
 * in the new path and walks its corners from index zero. Corners before the last count as reached
 * within 0.1 units, and the last one within stoppingDistance.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SYSALIN
{
	public class NMoveNavAgent : NNavAgent
	{
		public bool IsNavAgentMove = false;
		public NMoveNavAgent(GameObject g) : base(g)
		{ }

		public Vector3 _nextMovePos;
		public int _pathID_c = 0;
		public NavMeshPath _path_c;
		public int _pathID_new = 0;
		public NavMeshPath _path_new = new NavMeshPath();

		public override void MoveToPos(Vector3 aimPos, float nearDis)
		{
			if (IsNavAgentMove)
			{
				base.MoveToPos(aimPos, nearDis);
				return;
			}
			//*_cc goto aimpos
			// Stop disables the agent; a path is only found on an active one.
			_cc.enabled = true;
			// _nextMovePos and stoppingDistance only change once a path is found.
			if (!_cc.CalculatePath(aimPos, _path_new))
			{//无效路径，不刷新终点
				return;
			}
			_cc.stoppingDistance = nearDis;
			_nextMovePos = aimPos;
			_pathID_new++;
			IsMoving_Auto = true;
		}
		public int _currentWaypoint = 0;
		public Vector3 _nextPos;
		public Vector3 _lookPos = Vector3.zero;
		public bool _lookAtMovePos = true;
		public Vector3 _moveV = Vector3.zero;
		public override void Update_Move()
		{
			if (IsNavAgentMove)
			{
				base.Update_Move();
				return;
			}
			// Comparing ids instead of path objects lets the swap happen on the next frame after
			// any successful MoveToPos.
			if (_pathID_c != _pathID_new)
			{
				_pathID_c = _pathID_new;
				// A new object takes the next calculation, so a failed one leaves the path being
				// followed as it is.
				_path_c = _path_new;
				_path_new = new NavMeshPath();
				_currentWaypoint = 0;
			}
			// _path_c stays null until the first successful MoveToPos has reached this point.
			if (_path_c == null)
			{
				return;
			}
			if (!IsMoving_Auto)
			{
				return;
			}
			// An empty corner array, or one already fully walked, ends the move at once.
			if (_currentWaypoint >= _path_c.corners.Length)
			{
				MoveEnd();
				return;
			}
			if (!CanMove())
			{
				return;
			}
			_nextPos = _path_c.corners[_currentWaypoint];
			if (_currentWaypoint == _path_c.corners.Length - 1)
			{ //最后一个点INDEX				
				if (Vector3.Distance(_t.position, _nextPos) < _cc.stoppingDistance)
				{
					_currentWaypoint++;
					if (_currentWaypoint >= _path_c.corners.Length)
					{
						MoveEnd();
						return;
					}
					else
					{
						_nextPos = _path_c.corners[_currentWaypoint];
					}
				}
			}
			else
			{
				if (Vector3.Distance(_t.position, _nextPos) < 0.1f)
				{
					_currentWaypoint++;
					if (_currentWaypoint >= _path_c.corners.Length)
					{
						MoveEnd();
						return;
					}
					else
					{
						_nextPos = _path_c.corners[_currentWaypoint];
					}
				}
			}
			_lookPos = _nextPos - _t.position;
			_lookPos.y = 0f;
			// _moveSpeed is scaled by the frame time that matches the camera's update mode; with
			// the default 220 and a 0.02 fixed step, s is 4.4.
			float s = _moveSpeed;
			if (NPlayerCamera.I != null)
			{
				if (NPlayerCamera.I.updateMode == NPlayerCamera.UpdateMode.FixedUpdate)
				{
					s *= Time.fixedDeltaTime;
				}
				else
				{
					s *= Time.deltaTime;
				}
			}
			else
			{
				s *= Time.deltaTime;
			}
			// Step length is speed times frame time.
			_lookPos = _lookPos.normalized * s;
			if (_lookPos == Vector3.zero)
			{
				//如果当前位置和下一个点在一起了，就跳过标记
				_currentWaypoint++;
				return;
			}
			MoveTo();
		}
		public void MoveTo()
		{
			if (_lookAtMovePos)
			{
				LookRotate(_lookPos);
			}
			_moveV.x = _lookPos.x;
			_moveV.z = _lookPos.z;
			_moveV.y = 0f;
			// The step is scaled by 0.025 before the agent moves; an s of 4.4 moves 0.11 units
			// this frame.
			_moveV *= 0.025f;
			_cc.Move(_moveV);
			SetMove();
		}
	}
}

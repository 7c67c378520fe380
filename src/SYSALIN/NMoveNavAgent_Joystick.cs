/*
 * Turns joystick axes from NEasyTouchTop into manual moves of an NNavAgent, scaled by speed and
 * frame time and rotated by the camera angle. While the stick is off centre, each
 * Update_ControlMove steps the agent and marks IsMoving_Joy. When it returns to centre and no path
 * move is running, the move ends. The agent's Move callback fires at most once per 0.1 seconds of
 * steady input.
 */
using UnityEngine;
using UnityEngine.AI;

using System;
namespace SYSALIN
{
	public class NMoveNavAgent_Joystick
	{
		public GameObject _g;
		public Transform _t;
		public NNavAgent _move;

		public Func<bool> F_CanControl;
		public Func<bool> F_CanMovePos;
		public Vector3 _lookPos = Vector3.zero;
		public bool _lookAtMovePos = true;
		public Vector3 _moveV = Vector3.zero;
		public NMoveNavAgent_Joystick(NNavAgent move)
		{
			_move = move;
			_g = _move._g;
			_t = _g.transform;
		}
		private bool CanControl()
		{
			if (F_CanControl != null)
			{
				return F_CanControl();
			}
			return true;
		}
		private bool CanMovePos()
		{
			if (F_CanMovePos != null)
			{
				return F_CanMovePos();
			}
			return true;
		}

		public void ClearJoyMove()
		{
			// The axes are shared statics, so zeroing them affects every reader of NEasyTouchTop.
			NEasyTouchTop._x = 0f;
			NEasyTouchTop._y = 0f;
			_move.IsMoving_Joy = false;
		}
		private void MoveEnd()
		{
			_move.MoveEnd();
			ResetNetMove();
		}
		public void Update_ControlMove()
		{
			if (!CanControl())
			{
				return;
			}
			if (NEasyTouchTop._x != 0 || NEasyTouchTop._y != 0)
			{
				_lookPos.x = NEasyTouchTop._x;
				_lookPos.z = NEasyTouchTop._y;
				float s = _move._moveSpeed;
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
				// Normalizing first makes the step length independent of how far the stick is
				// pushed; the camera rotation then maps stick axes onto world directions.
				_lookPos = _lookPos.normalized * s;
				_lookPos.y = 0;
				_lookPos = NPlayerCamera._camAngle * _lookPos;
				MoveTo();
				_move.IsMoving_Joy = true;
			}
			else
			{
				if (_move.IsMoving_Joy && (!_move.IsMoving_Auto))
				{
					_move.IsMoving_Joy = false;
					MoveEnd();
				}
			}
		}
		public void MoveTo()
		{
			if (!CanMovePos())
			{
				return;
			}
			if (_lookAtMovePos)
			{
				_move.LookRotate(_lookPos);
			}
			_moveV.x = _lookPos.x;
			_moveV.z = _lookPos.z;
			_moveV.y = 0f;
			_moveV *= 0.025f;

			UpdateNetMove();
			// Switches the agent out of its own steering before the manual Move is applied.
			_move.ChangeMoveControl(false);
			_move._cc.Move(_moveV);
			_move.SetMove();
		}

		private float _t_move;
		public void ResetNetMove()
		{
		}
		void UpdateNetMove()
		{
			if (Time.time - _t_move > 0.1f)
			{
				_t_move = Time.time;
				_move.Move();
			}
		}
	}
}

/*
 * Drives a touchable character model. Init attaches a unit component, finds the animator and
 * collider under children named model and box, and tints every renderer. Each frame, a press that
 * raycasts onto this model's own collider lets horizontal drag spin it about its up axis, and a
 * release close to the press point counts as a tap. Taps inside a 60 second window play a hit
 * animation and raise _onClick. OnDisable clears the tap and vertigo state and restores the
 * starting rotation.
 */
using RENNOTIA;
using System;
using UnityEngine;
namespace SYSALIN
{
	public class NModel_touch : MonoBehaviour
	{
		public GameObject _g;
		public Transform _t;
		public Animator _ac;
		public Collider _col;
		public Camera _cam;
		public string _acPose = "pose";
		public Action _clickFn;
		Transform _efPos;
		private static Transform _ef;
		public NUnitBase _u;
		public void Init(NUnitData ud)
		{
			_t = transform;
			_g = gameObject;
			_u = _g.AddComponent<NUnitBase>();
			_u.Init(ud);
			_ac = _t.Find("model").GetComponent<Animator>();
			_col = _t.Find("box").GetComponent<Collider>();
			// Only a capsule collider is narrowed to radius 0.4; other collider types keep their
			// size.
			if (_col is CapsuleCollider)
			{
				CapsuleCollider c = (CapsuleCollider)_col;
				c.radius = 0.4f;
			}
			_col.gameObject.layer = NLayer.N_Unit;
			// Stored so OnDisable can put the model back to this facing after it has been spun.
			_beginRot = _t.localEulerAngles;//*暂时记录#
			_yunTimer = Time.time + 3f;
			_cam = Origami.UIRoot.I.UICamera;
			NUA_Action.InitNUA();
			Color c1 = NColor0.NewColor(230f, 230f, 230f, 255);
			// Reading r.material gives each renderer its own material instance, so the colour
			// change does not reach the shared material.
			Renderer[] rss = _g.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rss)
			{
				r.material.SetColor("_Color", c1);
			}
		}
		//-----------------点击晕眩
		private int _touchCount;
		/// <summary>
		/// _touchMax taps end a counting cycle, and _timeGap is the window length in seconds.
		/// </summary>
		private int _touchMax = 20;
		private float _timeGap = 60f;
		private float _sumDeg;
		private Vector3 _mousePos1;
		private Vector3 _mousePos2;
		private float _timer;
		private bool _isHit;
		private float _yunTimer;
		private DateTime _clickBegin;
		public Action _onClick;
		public bool HasClickToVertigo;
		private bool _isVertigo = false;
		public void Update()
		{
			// Mobile builds read touches and other builds read the mouse; both paths can end in
			// ClickToVertigo.
			if (Application.isMobilePlatform)
			{
				RoleRotateWithTouch();
			}
			else
			{
				RoleRotateWithMouse();
			}
			VertigoDurationTime();
		}

		private void OnDisable()
		{
			// Resets all tap and vertigo state so the next enable starts fresh, with a three
			// second vertigo timer.
			_yunTimer = Time.time + 3f;
			_touchCount = 0;
			_sumDeg = _timer = 0f;
			_isHit = false;
			_isVertigo = false;
			_t.localEulerAngles = _beginRot;
		}

		/// <summary>
		/// 点击事件
		/// </summary>
		private void RunClick()
		{
			if (_onClick != null)
			{
				_onClick();
			}
		}
		/// <summary>
		/// 人物旋转  用鼠标
		/// </summary>
		private void RoleRotateWithMouse()
		{
			if (Input.GetMouseButtonDown(0))
			{
				_clickBegin = DateTime.Now;
				Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// Only the unit layer mask is hit-tested, and a hit on another collider cancels
				// the press, so dragging a different unit does not spin this one.
				_isHit = Physics.Raycast(ray, out hit, 9999, NLayer._Unit);
				if (_isHit)
				{
					if (hit.collider != _col)
					{
						_isHit = false;
						return;
					}
					// Viewport coordinates make the tap threshold below independent of screen
					// resolution.
					_mousePos1 = _cam.ScreenToViewportPoint(Input.mousePosition);
				}
			}
			if (_isHit)
			{
				if (Input.GetMouseButton(0))
				{
					// Horizontal mouse delta times -5 gives this frame's yaw in degrees; an axis
					// value of 2 turns the model by -10 degrees.
					float f = Input.GetAxis("Mouse X") * -5;
					transform.Rotate(Vector3.up * f, Space.Self);
				}
			}
			if (_isHit)
			{
				if (Input.GetMouseButtonUp(0))
				{
					_mousePos2 = _cam.ScreenToViewportPoint(Input.mousePosition);
					float dis = Vector2.Distance(_mousePos1, _mousePos2);
					// Threshold is in viewport units: on a 1000 pixel wide screen, a release
					// within about 50 pixels horizontally of the press counts as a tap.
					if (dis < 0.05f)
					{
						ClickToVertigo();
					}
					_isHit = false;
				}
			}
		}
		/// <summary>
		/// 人物旋转  用触屏
		/// </summary>
		private void RoleRotateWithTouch()
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					_clickBegin = DateTime.Now;
					// Reads Input.mousePosition and the Mouse X axis, which Unity fills from the
					// first touch when mouse simulation with touches is on.
					Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					_isHit = Physics.Raycast(ray, out hit, 9999, NLayer._Unit);
					if (_isHit)
					{
						if (hit.collider != _col)
						{
							_isHit = false;
							return;
						}
						_mousePos1 = _cam.ScreenToViewportPoint(Input.mousePosition);
					}
				}
				if (_isHit)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						float f = Input.GetAxis("Mouse X") * -5;
						transform.Rotate(Vector3.up * f, Space.Self);
					}
				}

				if (_isHit)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						_mousePos2 = _cam.ScreenToViewportPoint(Input.mousePosition);
						float dis = Vector2.Distance(_mousePos1, _mousePos2);
						if (dis < 0.05f)
						{
							ClickToVertigo();
						}
						_isHit = false;
					}
				}
			}
		}

		private Vector3 _beginRot;
		/// <summary>
		/// 拖动晕眩
		/// </summary>
		/// <param name="deg"></param>
		private void DragToVertigo(float deg)
		{
			_sumDeg += Mathf.Abs(deg);
			if (_sumDeg > 5480f)
			{
				_sumDeg = 0;
				_ac.Play(NUA.H_vertigo);
				_yunTimer = Time.time + 3f;
				_isVertigo = true;
			}
		}
		/// <summary>
		/// 点击次数晕眩
		/// </summary>
		private void ClickToVertigo()
		{
			// Taps are ignored unless HasClickToVertigo is set, and also while vertigo is playing.
			if (!HasClickToVertigo) return;
			if (_isVertigo) return;
			// The first tap, or the first after the window has closed, opens a new 60 second window.
			if (_timer <= Time.time)
			{
				//第一次点击触发计时器
				_timer = Time.time + _timeGap;
				_touchCount = 0;
			}
			if (_timer > Time.time)
			{
				//当前时间 小于 计时器 判断点击次数
				_touchCount++;
				// Example: taps 1 to 19 each run the click and play H_hit1; the 20th only resets
				// the count and sets _timer to 0, so the next tap opens a fresh window.
				if (_touchCount >= _touchMax)
				{
					_touchCount = 0;
					_timer = 0;
				}
				else
				{
					RunClick();
					_ac.Play(NUA.H_hit1);
				}
			}
		}
		/// <summary>
		/// 晕眩持续时间
		/// </summary>
		private void VertigoDurationTime()
		{
			// Once _yunTimer has passed, the animator returns to idle and the flag clears.
			if (_isVertigo)
			{
				if (_yunTimer < Time.time)
				{
					_ac.Play(NUA.H_idle);
					_isVertigo = false;
				}
			}
		}
	}
}

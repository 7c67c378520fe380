/*
 * Effect components whose Unity message handlers forward to optional delegate fields, so other
 * code can attach per-frame, enable, disable, destroy and trigger-enter behaviour without writing
 * a subclass. Both forwarding classes derive from NEffectBase, which caches the transform in
 * Awake.
 */
using System;

using UnityEngine;

namespace SYSALIN
{
	public class NEffect_Com : NEffectBase
	{
		/// <summary>
		/// Each delegate is checked for null before it is called, so an unset one makes the
		/// matching message do nothing.
		/// </summary>
		public Action Fn_Update;
		public Action Fn_OnEnable;
		public Action Fn_OnDisable;
		public Action Fn_OnDestroy;
		public void Update()
		{
			if (Fn_Update != null) Fn_Update();

		}
		public void OnEnable()
		{
			if (Fn_OnEnable != null) Fn_OnEnable();
		}
		public void OnDisable()
		{
			if (Fn_OnDisable != null) Fn_OnDisable();
		}
		public void OnDestroy()
		{
			if (Fn_OnDestroy != null) Fn_OnDestroy();
		}
	}
	public class NEffect_Com_Collider : NEffectBase
	{
		public Action Fn_Update;
		/// <summary>
		/// Receives the other collider; Unity sends this message only when one of the two colliders
		/// is a trigger.
		/// </summary>
		public Action<Collider> Fn_OnTriggerEnter;
		public Action Fn_OnEnable;
		public Action Fn_OnDisable;
		public Action Fn_OnDestroy;
		public void Update()
		{
			if (Fn_Update != null) Fn_Update();
		}


		public void OnTriggerEnter(Collider e)
		{
			if (Fn_OnTriggerEnter != null) Fn_OnTriggerEnter(e);
		}
		public void OnEnable()
		{
			if (Fn_OnEnable != null) Fn_OnEnable();
		}
		public void OnDisable()
		{
			if (Fn_OnDisable != null) Fn_OnDisable();
		}
		public void OnDestroy()
		{
			if (Fn_OnDestroy != null) Fn_OnDestroy();
		}
	}
	public class NEffect_ComEx_0
	{
	}
	public class NEffect_EfHitEx_0
	{
	}
	public class NEffectBase : MonoBehaviour
	{
		public Transform _t;
		/// <summary>
		/// Virtual so subclasses can extend it; an override must call base.Awake or _t stays unset.
		/// </summary>
		public virtual void Awake()
		{
			_t = transform;
		}
		/// <summary>
		/// 技能特效追踪目标
		/// </summary>
		/// <param name="obj">特效</param>
		/// <param name="aim">目标</param>
		public static void SkillLockTarget(SYSALIN.NEffectBase obj, Transform aim)
		{
			Transform t = obj.transform;
			float distance = Vector3.Distance(t.position, aim.position);
			if (distance > 100f)
			{
			}
		}
	}
}

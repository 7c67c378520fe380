/*
 * Finds a point a set distance from a position toward the main camera, using a root transform with
 * one child placed on the root's local z axis. Init must run once before GetPos, and later calls
 * to Init do nothing.
 */
using UnityEngine;

namespace SYSALIN
{
	/// <summary>
	/// 特效位置修正：沿朝向相机的方向偏移
	/// </summary>
	public class NEffectPosFix
	{
		public static Transform _efP;
		public static Transform _ef;
		private static Vector3 _fix;

		public static void Init()
		{
			if (_efP != null)
			{
				return;
			}
			Transform root = new GameObject("_EfFixPos").transform;
			Transform ef = new GameObject("Ef").transform;
			ef.parent = root;
			_fix = Vector3.zero;
			_efP = root;
			_ef = ef;
		}
		public static Vector3 GetPos(Vector3 v)
		{
			_fix.z = 2.5f;
			_ef.localPosition = _fix;
			_efP.position = v;
			// LookAt points the root's z axis at the camera, so the child at local z 2.5 lands 2.5
			// units from v along the line to the camera.
			_efP.LookAt(Camera.main.transform);
			return _ef.position;
		}
		public static Vector3 GetPos(Vector3 v, float f)
		{
			_fix.z = f;
			_ef.localPosition = _fix;
			_efP.position = v;
			_efP.LookAt(Camera.main.transform);
			return _ef.position;
		}
	}
}

/*
 * Behavior Designer condition tasks that act on a unit chosen by the tree's shared integer ID. The
 * base class looks up the unit once in OnAwake, and the subclasses return Success or Failure from
 * the unit's predicates.
 */
using BehaviorDesigner.Runtime.Tasks;

using SYSALIN;
using UnityEngine;
namespace VALRETEC
{
	public class U_BaseCondition : Conditional
	{
		public NUnitBase _u;
		public override void OnAwake()
		{
			base.OnAwake();
			BehaviorDesigner.Runtime.SharedInt id = (BehaviorDesigner.Runtime.SharedInt)Owner.GetVariable("ID");
			// With no ID variable, only an error is logged and _u stays unset.
			if (id == null)
			{
				UnityEngine.Debug.LogError("SharedInt ID 未配置");
				return;
			}
			_u = NUnitM.GetUnit(id.Value);
		}
	}
	/// <summary>
	/// 是否能移动
	/// </summary>
	[TaskDescription("是否能移动")]
	[TaskName("是否能移动")]
	[TaskCategory("A_人物")]
	public class U_CanMove : U_BaseCondition
	{
		public override void OnStart()
		{

		}
		public override TaskStatus OnUpdate()
		{
			if (_u.F_CanMove())
			{
				return TaskStatus.Success;
			}
			else
			{
				return TaskStatus.Failure;
			}
		}
	}
	/// <summary>
	/// 是否有攻击目标
	/// </summary>
	[TaskDescription("是否有攻击目标")]
	[TaskName("是否有攻击目标")]
	[TaskCategory("A_人物")]
	public class U_HasAttackAim : U_BaseCondition
	{
		public override void OnStart()
		{

		}
		public override TaskStatus OnUpdate()
		{
			// A unit whose _normalAttackMax is 0 fails at once, before F_HasAttackAim is called.
			if (_u._data._normalAttackMax== 0)
			{
				return TaskStatus.Failure;
			}

			if (_u.F_HasAttackAim())
			{
				return TaskStatus.Success;
			}
			else
			{

				return TaskStatus.Failure;
			}
		}
	}


}

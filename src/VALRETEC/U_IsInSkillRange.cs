/*
 * Behavior Designer task that returns Success when F_IsInSkillRange accepts the shared _range
 * value for the unit, and Failure otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace VALRETEC
{
	/// <summary>
	/// 是否在技能范围
	/// </summary>
	[TaskDescription("是否在技能范围")]
	[TaskName("是否在技能范围")]
	[TaskCategory("A_人物_范围距离")]
	public class U_IsInSkillRange : U_BaseAction
	{
		public SharedFloat _range;

		public override void OnStart()
		{

		}
		public override TaskStatus OnUpdate()
		{
			if (_u.F_IsInSkillRange(_range.Value))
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

using BehaviorDesigner.Runtime.Tasks;
using SYSALIN;

namespace VALRETEC
{
	/// <summary>
	/// Base for the action tasks; resolves its unit from the tree's shared "ID" variable once, at
	/// awake, as U_BaseCondition does.
	/// </summary>
	public class U_BaseAction : Action
	{
		public NUnitBase _u;
		public override void OnAwake()
		{
			base.OnAwake();
			BehaviorDesigner.Runtime.SharedInt id = (BehaviorDesigner.Runtime.SharedInt)Owner.GetVariable("ID");
			if (id == null)
			{
				UnityEngine.Debug.LogError("SharedInt ID 未配置");
				return;
			}
			_u = NUnitM.GetUnit(id.Value);
		}
	}
}

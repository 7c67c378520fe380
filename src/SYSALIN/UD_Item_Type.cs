/*
 * Kinds of action data item, numbered in declaration order from attack = 0; reordering renumbers
 * them.
 */
namespace SYSALIN
{
    /// <summary>
    /// 动作数据项类型
    /// </summary>
    public enum UD_Item_Type
    {
        attack,
        move,
        effect,
        effect_Ground,
        effect_Unit,
        shot,
        hit,
        hideArm,
        showArm,
        lookAtTarget,
        ex,
        AttackEnd0,
        SkillEnd0,
        CanNextSkill0,
    }
}

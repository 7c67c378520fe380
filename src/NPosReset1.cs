/*
 * Whenever this component is disabled, moves its object back to its parent's origin.
 */
using UnityEngine;

/// <summary>
/// 禁用时清空物体的坐标数据
/// </summary>
public class NPosReset1 : MonoBehaviour
{
    private void OnDisable()
    {
        transform.localPosition = Vector3.zero;
    }
}

// Stand-in for the EasyTouch joystick (not the real asset): its events, which a host or test raises.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    public UnityEvent onTouchStartMy = new UnityEvent();
    public UnityEvent onTouchUp = new UnityEvent();
    public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
    public UnityEvent onMoveEnd = new UnityEvent();
}

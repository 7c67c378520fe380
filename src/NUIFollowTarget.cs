/*
 * Keeps a UI element over a world-space target by projecting the target, raised by _posY, through
 * the game camera into viewport space and back out through the UI camera. InitAwake must run
 * first: it caches this object's transform, stores the panel to toggle, resolves both cameras and
 * starts hidden. LateUpdate then tracks the target and switches the panel whenever the target
 * enters or leaves view.
 */
using UnityEngine;
using UnityEngine.UI;
using Origami;
using ZEx;

public class NUIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    public bool disableIfInvisible = true;

    Transform _t;
    GameObject _g;
    public GameObject _pan;

    bool mIsVisible = false;
    private Vector3 _tPos = Vector3.zero;
    public float _posY;
    public bool _isVisible;

    private Vector3 _pos;

    private float _delayT;
    /// <summary>
    /// Needs target set beforehand, otherwise it logs and disables the component. Without UIRoot.I,
    /// the UI camera comes from "/Canvas/Root/UICamera" and replaces any uiCamera already assigned.
    /// </summary>
    public void InitAwake(GameObject pan)
    {
        _g = this.gameObject;
        _t = this.transform;
        _pan = pan;

        if (target==null){
            Debug.LogError("NUIFollowTarget target==null");
            this.enabled = false;
            return;
        }
        if (gameCamera == null){
            gameCamera = Camera.main;
        }
        if (UIRoot.I!=null){
            if (uiCamera == null)
            {
                uiCamera = UIRoot.I.UICamera;
            }
        }else{
            Transform cs = GameObject.Find("/Canvas").transform;
            Transform t = cs.Find("Root/UICamera");
            uiCamera = t.GetComponent<Camera>();
        }
        SetVisible(false);
    }

    public void SetVisible(bool val)
    {
        mIsVisible = val;
        if (_pan != null)
        {
            _pan.SetActive(val);
        }
    }

    public void LateUpdate()
    {
        // While hidden, the check runs at most every 0.1 s: at Time.time 5.0 with _delayT 4.95 it
        // sets 5.1 and continues, and frames before 5.1 return.
        if (!mIsVisible){
            if (_delayT < Time.time){
                _delayT = Time.time + 0.1f;
            }else{
                return;
            }
        }

        if (target == null || _t == null){
            return;
        }

        _tPos = target.position;
        _tPos.y += _posY;
        if (gameCamera == null){
            return;
        }

        _pos = gameCamera.WorldToViewportPoint(_tPos);
        // In view when the camera is orthographic or the point is in front of it (z > 0), and, if
        // disableIfInvisible, strictly inside the 0..1 viewport, so x exactly 1.0 counts as
        // outside.
        _isVisible = (gameCamera.orthographic || _pos.z > 0f) && (!disableIfInvisible || (_pos.x > 0f && _pos.x < 1f && _pos.y > 0f && _pos.y < 1f));
        if (mIsVisible != _isVisible){
            SetVisible(_isVisible);
        }

        if (_isVisible){
            _t.position = uiCamera.ViewportToWorldPoint(_pos);
            // Reads back the local position and floors x and y to whole units (12.7 becomes 12,
            // -3.2 becomes -4), with z set to 0.
            _pos = _t.localPosition;
            _pos.x = Mathf.FloorToInt(_pos.x);
            _pos.y = Mathf.FloorToInt(_pos.y);
            _pos.z = 0f;

            _t.localPosition = _pos;
        }
    }
}

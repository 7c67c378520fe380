/*
 * Arranges member units in a grid of rows, each xN wide, centered on the group's origin. A
 * member's grid slot is turned into a world position through one child transform of the group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN {
  public class NUnitGroupItem {
    public NUnitBase _u;
    public Vector3 _posLocal;
    public int X, Y;
  }
  public class NUnitGroup : MonoBehaviour{
    public int ID;
    public GameObject _g;
    public Transform _t;

    public List<NUnitGroupItem> _ds = new List<NUnitGroupItem>();

    Transform _tPos;

    private void Awake() {
        if (_t != null) { return; }
        ID = NWar.GetNewID();
        _t = transform;
        _g = gameObject;

        var t = new GameObject("p");
        _tPos = t.transform;
        _tPos.parent = _t;
        _tPos.localPosition = Vector3.zero; 
      
    }

    public NUnitGroupItem Add(NUnitBase u) {
      NUnitGroupItem d = new NUnitGroupItem() { _u = u };
      _ds.Add(d);
      return d;
    }

    public Vector3 GetPos(NUnitGroupItem e ) {
      // Reusing one child transform applies the group's position, rotation and scale to the local
      // slot.
      _tPos.localPosition = e._posLocal;
      return _tPos.position;
    }
    //初始化
    int _xN;
    float _dis;
    float _fixX, _fixY;
    public void Init(int xN, float dis) {
      _xN = xN;
      _dis = dis;

      int x = 0, y = 0;
      NUnitGroupItem d;
      for (int i = 0; i < _ds.Count; i++) {
        d= _ds[i];
        d.X = x;
        d.Y = y;
        x++;
        if (x == _xN) {
          y++;
          x = 0;
        }
      }
      // A partial last row counts as a row.
      int rows = x > 0 ? y + 1 : y;
      // Once there is a second row, centering uses the full row width. For example, 5 units with
      // xN 3 and dis 2 give offsets of -2 in X and -1 in Z, so the slots run from (-2,0,-1) to
      // (0,0,1).
      if (y > 0) {
        x = xN;
      }
      if (x > 1) {
        _fixX = -1*(x - 1) * dis * 0.5f;
      }
      else {
        _fixX = 0;
      }
      if (rows > 1) {
        _fixY = -1 * (rows- 1) * dis * 0.5f;
      } else {
        _fixY = 0;
      }

      for (int i = 0; i < _ds.Count; i++) {
        d = _ds[i];
        d._posLocal = new Vector3(d.X*dis+ _fixX, 0, d.Y * dis + _fixY);
      }
    }
   
  }
}

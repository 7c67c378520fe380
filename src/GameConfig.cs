/*
 * Holds a serialized list of sprites that can be edited on this component in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConfig : MonoBehaviour {
    public List<Sprite> _splash = new List<Sprite>();
}

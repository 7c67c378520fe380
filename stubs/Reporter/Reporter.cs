// Stand-in for the "Logs Viewer" Reporter asset (not the real asset): there is no GUI to draw on.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw() { }
}

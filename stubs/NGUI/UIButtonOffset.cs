// Stand-in for NGUI's UIButtonOffset (NGUI UI framework): marks a clickable button (the pressed offset is not drawn).
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
}

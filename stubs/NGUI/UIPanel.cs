// Stand-in for NGUI's UIPanel (NGUI UI framework): the holder of a group of widgets; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

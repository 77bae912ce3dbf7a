// Stand-in for NGUI's UIImageButton (NGUI UI framework): marks a clickable button; clicks reach it through UICamera.Click.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}

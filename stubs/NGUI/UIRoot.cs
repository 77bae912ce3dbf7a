// Stand-in for NGUI's UIRoot (NGUI UI framework): marks the top object of a UI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

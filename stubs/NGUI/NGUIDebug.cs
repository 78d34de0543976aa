// Stand-in for NGUI's NGUIDebug: the on-screen debug overlay component. Nothing is drawn.
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
}

/*
 * Attaches one inspector-editable double value to a GameObject.
 */
using UnityEngine;

public class CUIData : MonoBehaviour
{
    public double m_InspectorTempData;
}

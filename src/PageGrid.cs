/*
 * Holds inspector-set page dimensions and cell spacing, exposed only through read-only properties.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageGrid : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_Page = new Vector2(1, 1);

    [SerializeField]
    private Vector2 cellGap = new Vector2(0f, 0f);
    public Vector2 CellGap { get { return cellGap; } }

    public Vector2 Page { get { return m_Page; } }
}

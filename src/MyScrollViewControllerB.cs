/*
 * Recycles a fixed pool of row objects to show a long grid in a ScrollRect. Start sizes the
 * content for every row but builds only the rows that fit in view, plus a margin above and below.
 * Each scroll event turns the content offset into a first-visible row index. When that index
 * changes, rows that left the window move into a spare list, and rows that entered it are filled
 * from that list; new objects are made only when the list runs dry. _dictToShowingItem, keyed by
 * 1-based row number, and the spare list are the state shared between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyScrollViewControllerB : MonoBehaviour
{
    public ScrollRect _scrollRect;

    public RectTransform _viewRect;
    public RectTransform _content;
    public GameObject _item;

    public int _itemAllRowCount = 100; //总共要显示行数
    public int _hideRowCount = 2; //每次隐藏或现实的元素的个数
    public int _columnMax = 3; //列数

    /// <summary>
    /// Number of rows that fit in the view height, rounded up; set in Start.
    /// </summary>
    int _showRowCount;
    public RectOffset _itemPadding;
    public RectOffset _contentPadding;
    /// <summary>
    /// Item size including padding, used as the column width and row height for every position.
    /// </summary>
    Vector2 _itemSize;

    //目前显示在内容滚动视图的item
    Dictionary<int, List<GameObject>> _dictToShowingItem = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Spare objects taken from recycled rows, reused front first by OnItemListChange; it persists
    /// between calls.
    /// </summary>
    List<GameObject> tempItemList = new List<GameObject>();
    void Start()
    {
        // Replaces any inspector value with the child named Item, whose size is read next, so
        // Start needs that child.
        this._item = transform.Find("Item").gameObject;
        _itemSize = _item.GetComponent<RectTransform>().sizeDelta;
        _itemSize.x += _itemPadding.left + _itemPadding.right;
        _itemSize.y += _itemPadding.top + _itemPadding.bottom;
        // Example: a 100-high item with 5 top and 5 bottom padding gives 110, and a 500-high view
        // gives ceil(500/110) = 5 rows.
        _showRowCount = Mathf.CeilToInt(_viewRect.sizeDelta.y / _itemSize.y);
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, _itemSize.y * _itemAllRowCount);

        //监听滚动的代理事件
        _scrollRect.onValueChanged.AddListener(OnScrollRectValueChange);


        //初始化内容显示的部分
        //计算要显示的行数
        int showRowCount = _itemAllRowCount > _showRowCount + _hideRowCount * 2 ? (_showRowCount + _hideRowCount * 2) : _itemAllRowCount;
        // With 5 visible rows and _hideRowCount 2 this builds min(_itemAllRowCount, 9) rows, keyed
        // 1..9. Row i, column j is labelled (i-1)*_columnMax + j, so row 3, column 2 of 3 is 8.
        for (int i = 1; i <= showRowCount; i++)
        {

            List<GameObject> tempList = new List<GameObject>();
            for (int j = 0; j < _columnMax; j++)
            {
                GameObject go = GameObject.Instantiate(_item, _content);
                go.transform.Find("Text").GetComponent<Text>().text = ((i - 1) * _columnMax + j).ToString();
                // Columns are centred: with 3 columns, j = 0, 1 and 2 sit at -1, 0 and +1 item
                // widths. Row i sits i row heights below the top, so row 1 is at -110 in the
                // example above.
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, (-i) * _itemSize.y);
                tempList.Add(go);
            }
            _dictToShowingItem.Add(i, tempList);
        }

        foreach (int k in _dictToShowingItem.Keys)
        {
            Debug.Log("------------------ key = " + k);
        }


        // Matches the row index of unscrolled content, so the first scroll that reaches index 1
        // counts as moving up.
        lastIndex = 0;

    }

    private void OnScrollRectValueChange(Vector2 vect)
    {
        // Offsets outside 0 to (content height minus view height), as during elastic overscroll,
        // are ignored, so row indices stay in range.
        if (_content.anchoredPosition.y < 0f || _content.anchoredPosition.y > (_content.sizeDelta.y - _viewRect.sizeDelta.y))
        {
            Debug.Log("超出范围了，不变化！");
            return;
        }

        // Example: an offset of 230 with rows 110 high gives ceil(2.09) = 3.
        int index = Mathf.CeilToInt(_content.anchoredPosition.y / _itemSize.y);
        OnItemListChange(index);
    }

    int lastIndex;

    /// <summary>
    /// Does nothing when the index is unchanged. Otherwise it recycles a band of rows on the side
    /// being left, fills any missing rows of the new window, then stores the index.
    /// </summary>
    void OnItemListChange(int index)
    {
        if (lastIndex == index)
            return;

        Debug.Log("index = " + index);
        // The window is index - _hideRowCount through index + _hideRowCount + _showRowCount - 1;
        // for index 3, hide 2 and 5 visible rows, that is rows 1..9.
        int min = index - _hideRowCount;
        int max = index + _hideRowCount + _showRowCount - 1;

        // Index grew: rows numbered just under min, a band 2*_hideRowCount + _showRowCount wide,
        // are recycled.
        if (lastIndex < index)//往上移动
        {

            Debug.Log("往上移动！");

            for (int i = min - (_hideRowCount * 2 + _showRowCount); i < min; i++)
            {
                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<GameObject> value = null;
                    _dictToShowingItem.TryGetValue(i, out value);

                    // Removing the key means the row is rebuilt if it comes back into the window.
                    _dictToShowingItem.Remove(i);

                    for (int j = 0; j < value.Count; j++)
                    {
                        tempItemList.Add(value[j]);
                    }

                    Debug.Log("tempItemList.cout = " + tempItemList.Count);
                }
                else
                {
                    Debug.Log("key = " + i + " 不存在！");
                }
            }

            // Missing rows are filled in ascending order, each taking _columnMax objects from the
            // front of the spare list.
            for (int i = min; i <= max; i++)
            {
                // A row outside 1.._itemAllRowCount is skipped.
                if (i <= 0 || i > _itemAllRowCount)
                    continue;

                if (!_dictToShowingItem.ContainsKey(i))
                {
                    Debug.Log("改变ITem的位置");
                    List<GameObject> value = new List<GameObject>();
                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (tempItemList.Count == 0)
                        {
                            Debug.Log("实例化的Item不够用了！！");
                            // An empty spare list gets a fresh clone, so the pool grows when the
                            // window needs more rows than were recycled.
                            tempItemList.Add(GameObject.Instantiate(_item, _content));
                        }

                        GameObject go = tempItemList[0];
                        go.transform.Find("Text").GetComponent<Text>().text = ((i - 1) * _columnMax + j).ToString();
                        go.GetComponent<RectTransform>().anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, (-i) * _itemSize.y);
                        value.Add(go);
                        tempItemList.RemoveAt(0);
                    }
                    _dictToShowingItem.Add(i, value);
                }
            }


        }
        else //往下移动
        {
            Debug.Log("往下移动！");
            // Index shrank: up to 2*_hideRowCount rows numbered just above max are recycled; with
            // max 9 and hide 2 that is rows 13 down to 10.
            for (int i = max + _hideRowCount * 2; i > max; i--)
            {

                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<GameObject> value = null;
                    _dictToShowingItem.TryGetValue(i, out value);

                    _dictToShowingItem.Remove(i);

                    for (int j = 0; j < value.Count; j++)
                    {
                        tempItemList.Add(value[j]);
                    }

                    Debug.Log("tempItemList.cout = " + tempItemList.Count);
                }
                else
                {
                    Debug.Log("key = " + i + " 不存在！");
                }
            }
            // Filled from max downward, so the rows nearest the bottom of the window take the
            // first spare objects.
            for (int i = max; i >= min; i--)
            {
                if (i <= 0 || i > _itemAllRowCount)
                    continue;

                if (!_dictToShowingItem.ContainsKey(i))
                {
                    Debug.Log("改变ITem的位置");
                    List<GameObject> value = new List<GameObject>();
                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (tempItemList.Count == 0)
                        {
                            Debug.Log("实例化的Item不够用了！！");
                            tempItemList.Add(GameObject.Instantiate(_item, _content));
                        }

                        GameObject go = tempItemList[0];
                        go.transform.Find("Text").GetComponent<Text>().text = ((i - 1) * _columnMax + j).ToString();
                        go.GetComponent<RectTransform>().anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, (-i) * _itemSize.y);
                        value.Add(go);
                        tempItemList.RemoveAt(0);
                    }
                    _dictToShowingItem.Add(i, value);
                }
            }
        }

        // Stored only after both passes, so the next call compares against the window just built.
        lastIndex = index;
    }



}

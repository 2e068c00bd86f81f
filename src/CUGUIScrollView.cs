/*
 * Keeps pooled item objects under one of three layout groups inside a ScrollRect and sizes that
 * group to fit them. The add methods parent an item under the group chosen by scrollLayoutType and
 * track it in listItem, and the remove methods hand items back to CPoolerManager. Reposition
 * computes the content size and widens the group about its centre, and the Move methods set the
 * normalized scroll position either at once or eased over moveTime by a coroutine.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(RectMask2D))]
public class CUGUIScrollView : MonoBehaviour
{
	public enum ScrollLayoutType
	{
		Grid, 
		Horizontal, 
		Vertical
	}

	public enum BeginPosition
	{
		Start, 
		Mid, 
		End
	}

	/// <summary>
	/// Only the group matching scrollLayoutType needs to be assigned; the add methods and
	/// Reposition read no other.
	/// </summary>
	public CUGUIGridLayoutGroup gridView;
	public HorizontalLayoutGroup horizontalView;
	public VerticalLayoutGroup verticalView;
	public ScrollRect scroll;

	public BeginPosition beginPosition;
	public ScrollLayoutType scrollLayoutType;
    /// <summary>
    /// Seconds for the eased moves; must be above zero, since MoveToTarget divides by it.
    /// </summary>
    public float moveTime = 0.2f;
	/// <summary>
	/// Kept in insertion order, not sibling order: AddItemAsFirst still appends here, so GetItem(0)
	/// can differ from the first child shown.
	/// </summary>
	public List<GameObject> listItem = new List<GameObject>();

    public int Count
    {
        get 
        {
            return listItem.Count;
        }
    }

    public GameObject GetItem(int index)
    {
        return listItem[index];
    }

    public List<GameObject> GetListItems()
    {
        return listItem;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the item's local layout values instead of
    /// preserving its world position, and the item becomes the last child.
    /// </summary>
    public void AddItem(GameObject item)
    {
        switch (scrollLayoutType)
        {
            case ScrollLayoutType.Grid:
                item.transform.SetParent(gridView.transform, false);
                break;

            case ScrollLayoutType.Horizontal:
                item.transform.SetParent(horizontalView.transform, false);
                break;

            case ScrollLayoutType.Vertical:
                item.transform.SetParent(verticalView.transform, false);
                break;
        }

        listItem.Add(item);
    }

    public void AddItemAsFirst(GameObject item)
    {
        switch (scrollLayoutType)
        {
            case ScrollLayoutType.Grid:
                item.transform.SetParent(gridView.transform, false);
                break;

            case ScrollLayoutType.Horizontal:
                item.transform.SetParent(horizontalView.transform, false);
                break;

            case ScrollLayoutType.Vertical:
                item.transform.SetParent(verticalView.transform, false);
                break;
        }

        item.transform.SetAsFirstSibling();
        listItem.Add(item);
    }

    public void AddItemAsLast(GameObject item)
    {
        switch (scrollLayoutType)
        {
            case ScrollLayoutType.Grid:
                item.transform.SetParent(gridView.transform, false);
                break;

            case ScrollLayoutType.Horizontal:
                item.transform.SetParent(horizontalView.transform, false);
                break;

            case ScrollLayoutType.Vertical:
                item.transform.SetParent(verticalView.transform, false);
                break;
        }

        item.transform.SetAsLastSibling();
        listItem.Add(item);
    }

    /// <summary>
    /// The item is returned to the pool before it leaves the list; Remove by value drops the first
    /// entry holding that object, which is this index unless the object was added twice.
    /// </summary>
    public void RemoveItem(int index)
    {
        if(Count > 0)
        {
            CPoolerManager.Instance.ReturnUGUI(listItem[index]);
            listItem.Remove(listItem[index]);
        }
    }

    public void RemoveItem(GameObject item)
    {
        CPoolerManager.Instance.ReturnUGUI(item);
        listItem.Remove(item);
    }

	/// <summary>
	/// Each item goes back to the pool first, and the list is cleared once afterwards so indices do
	/// not shift during the loop.
	/// </summary>
	public void RemoveAllItem()
	{
		for (int i = 0; i < Count; i++) 
		{
			CPoolerManager.Instance.ReturnUGUI(listItem[i]);
		}
		listItem.Clear();
	}

	/// <summary>
	/// autoActive only matters for a disabled grid: it re-enables the grid, activates every child
	/// and forces a canvas update so the layout works from current sizes.
	/// </summary>
	public void Reposition(bool autoActive = true)
	{
		float targetWidth = 0;
		float targetHeight = 0;
		float width = gameObject.GetComponent<RectTransform>().rect.width;
		float height = gameObject.GetComponent<RectTransform>().rect.height;

        Vector2 offsetMin;
        Vector2 offsetMax;
        if (scrollLayoutType == ScrollLayoutType.Grid)
        {
			if(autoActive == true)
			{
				if(gridView.enabled == false)
				{
					gridView.enabled = true;
					for(int i = 0; i < gridView.transform.childCount; i++)
					{
						gridView.transform.GetChild(i).gameObject.SetActive(true);
					}
					Canvas.ForceUpdateCanvases();
				}
			}
            
			gridView.CalculateLayoutInputHorizontal();
			gridView.CalculateLayoutInputVertical();
			// Grid size is the cells plus the spacing between them plus padding: 3 columns of 100
			// with spacing 10 and padding 20 give 20 + 3 * 110 - 10 = 340.
			targetWidth = gridView.padding.horizontal + (gridView.cellSize.x + gridView.spacing.x) * gridView.minColumns - gridView.spacing.x;
			targetHeight = gridView.padding.vertical + (gridView.cellSize.y + gridView.spacing.y) * gridView.minRows - gridView.spacing.y;

            // A stretched grid grows about its centre along the scrolled axis only, like the list
            // layouts below; otherwise it gets the computed size as an explicit sizeDelta.
            if(gridView.isStretch == true)
            {
                if (scroll.vertical == true)
				{
                    offsetMin = new Vector2(0, -(targetHeight - height) / 2);
                    offsetMax = new Vector2(0, (targetHeight - height) / 2);

                    // Content smaller than the viewport would get offsets that shrink it, so they
                    // reset to zero and it keeps the viewport size: 250 tall in a 300 viewport
                    // gives +25 and -25, which is reset.
                    if(offsetMin.y > 0 || offsetMax.y < 0)
                    {
                        offsetMin = Vector2.zero;
                        offsetMax = Vector2.zero;
                    }
                }
                else
                {
                    offsetMin = new Vector2(-(targetWidth - width) / 2, 0);
                    offsetMax = new Vector2((targetWidth - width) / 2, 0);

                    if(offsetMin.x > 0 || offsetMax.x < 0)
                    {
                        offsetMin = Vector2.zero;
                        offsetMax = Vector2.zero;
                    }
                }

				gridView.GetComponent<RectTransform>().offsetMin = offsetMin;
                gridView.GetComponent<RectTransform>().offsetMax = offsetMax;
            }
            else
            {
                gridView.GetComponent<RectTransform>().sizeDelta = new Vector2(targetWidth, targetHeight);
            }
        }

		if (scrollLayoutType == ScrollLayoutType.Horizontal) 
		{
			// Padding counts once: three items of 100 with 10 padding and 5 spacing give
			// 10 + 3 * 105 - 5 = 320.
			targetWidth = horizontalView.padding.horizontal;
			for (int i = 0; i < listItem.Count; i++) 
			{
				// Every item needs a LayoutElement; its minWidth is summed, not its current width.
				var item = listItem[i].GetComponent<LayoutElement>();
				targetWidth += item.minWidth + horizontalView.spacing;
			}

			// With no items no spacing was added, so the total stays at the padding alone.
			if (listItem.Count > 0)
			{
				targetWidth -= horizontalView.spacing;
			}

			// Growing both edges by half the overflow keeps content centred on the viewport: 320
			// wide in a 300 viewport gives -10 and +10.
			offsetMin = new Vector2(-(targetWidth - width) / 2, 0);
			offsetMax = new Vector2((targetWidth - width) / 2, 0);

            if(offsetMin.x > 0 || offsetMax.x < 0)
            {
                offsetMin = Vector2.zero;
                offsetMax = Vector2.zero;
            }

            horizontalView.GetComponent<RectTransform>().offsetMin = offsetMin;
            horizontalView.GetComponent<RectTransform>().offsetMax = offsetMax;
        }

        if (scrollLayoutType == ScrollLayoutType.Vertical)
        {
			targetHeight = verticalView.padding.vertical;
			for (int i = 0; i < listItem.Count; i++) 
			{
				var item = listItem[i].GetComponent<LayoutElement>();
				targetHeight += item.minHeight + verticalView.spacing;
			}

			if (listItem.Count > 0)
			{
                targetHeight -= verticalView.spacing;
			}

			offsetMin = new Vector2(0, -(targetHeight - height) / 2);
            offsetMax = new Vector2(0, (targetHeight - height) / 2);

            if(offsetMin.y > 0 || offsetMax.y < 0)
            {
                offsetMin = Vector2.zero;
                offsetMax = Vector2.zero;
            }

            verticalView.GetComponent<RectTransform>().offsetMin = offsetMin;
            verticalView.GetComponent<RectTransform>().offsetMax = offsetMax;
		}
	}

    /// <summary>
    /// Eases the horizontal or vertical normalized position from its current value to target over
    /// time seconds; time must be above zero.
    /// </summary>
    private IEnumerator MoveToTarget(float time, float target, bool horizontal)
    {
        float i = 0;
        float rate = 1 / time;
        float startPosition;

        if(horizontal)
        {
            startPosition = scroll.horizontalNormalizedPosition;
        }
        else
        {
            startPosition = scroll.verticalNormalizedPosition;
        }

        while (i < 1)
        {
            // With moveTime 0.2 at 60 frames per second, each frame adds about 0.083, so the move
            // takes about 12 frames. The last step can pass 1, and Mathf.Lerp clamps it so the
            // position ends on target.
            i += rate * Time.deltaTime;

            if(horizontal)
            {
                scroll.horizontalNormalizedPosition = Mathf.Lerp(startPosition, target, i);
            }
            else
            {
                scroll.verticalNormalizedPosition = Mathf.Lerp(startPosition, target, i);
            }

            yield return 0;
        }
    }

    /// <summary>
    /// In a ScrollRect, horizontal 0 is the left edge and vertical 1 is the top, so start means
    /// left or top; both axes move when both are enabled.
    /// </summary>
    public void MoveToStart()
    {
        if (scroll.horizontal == true)
        {
            StartCoroutine(MoveToTarget(moveTime, 0.0f, true));
        }
        if (scroll.vertical == true)
        {
            StartCoroutine(MoveToTarget(moveTime, 1.0f, false));
        }
    }

    /// <summary>
    /// Eases one axis only: horizontal if the scroll allows it, otherwise vertical, unlike
    /// MoveToMidInstance, which centres every enabled axis.
    /// </summary>
    public void MoveToMid()
    {
		StartCoroutine(MoveToTarget(moveTime, 0.5f, scroll.horizontal));
    }

    public void MoveToEnd()
    {
        if (scroll.horizontal == true)
        {
            StartCoroutine(MoveToTarget(moveTime, 1.0f, true));
        }

        if (scroll.vertical == true)
        {
            StartCoroutine(MoveToTarget(moveTime, 0.0f, false));
        }
    }

	/// <summary>
	/// Sets the position in the same frame; an eased move still running overwrites it on its next
	/// step.
	/// </summary>
	public void MoveToStartInstance()
	{
        if (scroll.horizontal == true)
        {
            scroll.horizontalNormalizedPosition = 0.0f;
        }

        if (scroll.vertical == true)
        {
            scroll.verticalNormalizedPosition = 1.0f;
        }
	}

	public void MoveToMidInstance()
	{
        if (scroll.horizontal == true)
        {
            scroll.horizontalNormalizedPosition = 0.5f;
        }

        if (scroll.vertical == true)
        {
            scroll.verticalNormalizedPosition = 0.5f;
        }
	}

	public void MoveToEndInstance()
	{
        if (scroll.horizontal == true)
        {
            scroll.horizontalNormalizedPosition = 1.0f;
        }

        if (scroll.vertical == true)
        {
            scroll.verticalNormalizedPosition = 0.0f;
        }
	}
}

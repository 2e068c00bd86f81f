using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grid that keeps how many columns and rows its active children take, so CUGUIScrollView can size
/// its content. isStretch sizes the content by its offsets rather than by sizeDelta.
/// </summary>
public class CUGUIGridLayoutGroup : GridLayoutGroup
{
	public int minColumns;
	public int minRows;
	public bool isStretch;

	/// <summary>
	/// A fixed column count gives the columns; a fixed row count, as many columns as the children
	/// need; a flexible grid, as many cells as fit its width, at least one and at most the children.
	/// </summary>
	public override void CalculateLayoutInputHorizontal()
	{
		base.CalculateLayoutInputHorizontal();
		int count = ActiveChildCount();

		if (constraint == Constraint.FixedColumnCount)
		{
			minColumns = constraintCount;
		}
		else if (constraint == Constraint.FixedRowCount)
		{
			minColumns = (count + constraintCount - 1) / constraintCount;
		}
		else
		{
			float width = GetComponent<RectTransform>().rect.width;
			minColumns = (int)((width - padding.horizontal + spacing.x) / (cellSize.x + spacing.x));
			if (minColumns > count)
				minColumns = count;
			if (minColumns < 1)
				minColumns = 1;
		}
	}

	public override void CalculateLayoutInputVertical()
	{
		base.CalculateLayoutInputVertical();

		if (constraint == Constraint.FixedRowCount)
		{
			minRows = constraintCount;
		}
		else
		{
			minRows = (ActiveChildCount() + minColumns - 1) / minColumns;
		}
	}

	private int ActiveChildCount()
	{
		int count = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
				count++;
		}
		return count;
	}
}

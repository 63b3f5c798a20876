/*
 * Resizes a GridLayoutGroup into square cells that fill the width for a given column count, then
 * sets the height to fit its children's rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicGrid : MonoBehaviour 
{
	[SerializeField]
	private int columnsCount;
	[SerializeField]
	private bool _adjust;

	void Awake()
	{
		AdjustSize();
	}

	public void AdjustSize()
	{
		AdjustSize(columnsCount);
	}

	public void AdjustSize(int pNumnerOfColumns)
	{
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		// Integer division plus one: 7 children in 4 columns give 2 rows, while 8 give 3. A column
		// count of zero throws here.
		int numberOfRows = rectTransform.childCount / pNumnerOfColumns + 1;

		GridLayoutGroup grid = gameObject.GetComponent<GridLayoutGroup>();

		// With a width of 400, x spacing of 10 and 4 columns, each cell is (400 - 40) / 4 = 90.
		float newCellSize = (rectTransform.rect.width - (grid.spacing.x * pNumnerOfColumns))/ pNumnerOfColumns;

		grid.cellSize = new Vector2(newCellSize, newCellSize);

		float newHeight = numberOfRows * newCellSize + grid.spacing.y * numberOfRows;

		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newHeight );
	}
}

/*
 * Scrolls a UIScrollView by a fixed amount per button press, positive for up and negative for
 * down.
 */
using UnityEngine;

public class KMScrollViewWithButtons : MonoBehaviour
{
	public UIScrollView _scrollView;

	public int _scrollByValue = 4000;

	public void MoveUp()
	{
		_scrollView.Scroll(_scrollByValue);
	}

	public void MoveDown()
	{
		_scrollView.Scroll(-_scrollByValue);
	}
}

using UnityEngine;

/*
 * Pages shown one at a time (the help pages): ChangePage and GoToNextPage move between them and tell
 * the IScrollPage above this object which page is shown.
 */
public interface IScrollPage
{
	void OnChangedPage( tk2dUIScrollPage scrollPage, GameObject page, int pageIndex );
	void OnUpdatePage( tk2dUIScrollPage scrollPage, GameObject page, int pageIndex );
}

public class tk2dUIScrollPage : MonoBehaviour
{
	public GameObject[]	pages;

	public int CurrentPage { get; private set; }

	public void ChangePage( int index, bool animate, float duration )
	{
		if( pages.Length == 0 )
			return;
		CurrentPage = Mathf.Clamp(index, 0, pages.Length - 1);
		for( int i = 0 ; i < pages.Length ; i++ )
			pages[i].SetActive(i == CurrentPage);
		IScrollPage listener = GetComponentInParent<IScrollPage>();
		if( listener != null )
			listener.OnChangedPage(this, pages[CurrentPage], CurrentPage);
	}

	public void GoToNextPage()
	{
		ChangePage(CurrentPage + 1, true, 0.5f);
	}
}

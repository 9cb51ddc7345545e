/*
 * A five-page tutorial in a scroll page. Entering resets it to the first page with Next showing.
 * The IScrollPage callback OnChangedPage updates the "n/5" counter and swaps Next for OK on the
 * last page. Next advances the scroll page; close, OK and escape all close the popup.
 */
using UnityEngine;

public class HowToPlayPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd
{
	private const int TOTAL_PAGE = 5;

	public tk2dUIScrollPage _scrollPage;

	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	
	public tk2dTextMesh pageNum;
	public GameObject btnNext;
	public GameObject btnOk;

	void Awake()
	{
        Director.InspectPublicField(this);
	}

	#region IHandlerBase Members

	public void DoDataExchange()
	{
	}

	#endregion

	#region IPopupWnd Members

	public void OnEnterPopup(object param)
	{
		// Resets to the first page on each opening.
		_scrollPage.ChangePage(0, false, 0.5f);
		btnNext.SetActive(true);
		// OK stays hidden until OnChangedPage reports the last page.
		btnOk.SetActive(false);
	}

	public void OnLeavePopup()
	{
	}

	#endregion
	
	#region ContentControllers

	#region IScrollPage Members

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		// Index 4 is the last of TOTAL_PAGE pages, so changing TOTAL_PAGE means changing this too.
		btnNext.SetActive(pageIndex != 4);
		btnOk.SetActive(pageIndex == 4);

		// pageIndex 2 shows "3/5".
		pageNum.text = string.Format("{0}/{1}", (pageIndex + 1), TOTAL_PAGE);
		pageNum.Commit();
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}
	#endregion
	#endregion

	#region Event Handlers

	private void OnEscape()
	{
		Scene.ClosePopup("HowToPlayPopup");
	}

	private void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("HowToPlayPopup");
	}
	
	private void OnClickNext()
	{
		BMSoundHelper.Play("button_click");
		_scrollPage.GoToNextPage();
	}
	
	private void OnClickOk()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("HowToPlayPopup");
	}
	
	#endregion
}

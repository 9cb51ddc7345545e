/*
 * Rating prompt that accepts one button action per showing: OnEnterPopup clears both flags,
 * OnDidEnterPopup allows input, and escape, rate or no each set isClickButton before closing.
 */
using UnityEngine;
using PriveLio;

public class RatePopupHandler : MonoBehaviour, 
								IHandlerBase, 
								IPopupWnd
{
	private bool	isClickButton;
	private bool	isClosable;

	private void Awake()
	{
		Director.InspectPublicField( this );
	}

	public void DoDataExchange() {}

	public void OnEnterPopup( object param )
	{
		isClickButton = false;
		isClosable = false;

		BMSoundHelper.Play( "popup" );
	}

	public void OnDidEnterPopup()
	{
		isClosable = true;
	}

	public void OnLeavePopup() { }

	void OnEscape()
	{
		if( isClosable == false || isClickButton )
			return;

		isClickButton = true;
		Scene.ClosePopup( "RatePopup", null );
	}

	void ShowThankyouPopup()
	{
		Scene.ShowPopup( "ThankyouPopup" );
	}

	void OnClickRate( tk2dUIItem item )
	{
		if( isClosable == false || isClickButton )
			return;

		// Rating marks the record as rated and saves it, opens the store, and schedules the
		// thank-you popup one second later through Invoke, after this popup has been asked to
		// close.
		isClickButton = true;

		// 처음으로 Rate 활성화
		DataContainer<Data.Root>.Data.gameData.record.Rated = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		PriveLio.Store.UncleBill.OpenStore(null, true);

		Invoke("ShowThankyouPopup", 1f);

		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "RatePopup", null );
	}

	void OnClickNO( tk2dUIItem item )
	{
		if( isClosable == false || isClickButton )
			return;

		isClickButton = true;

		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "RatePopup", null );
	}
}

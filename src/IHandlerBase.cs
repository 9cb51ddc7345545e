/*
 * The handlers of screens: each scene, popup and overlay prefab holds one on its root, and Scene
 * calls it when the screen opens and closes.
 */
public interface IHandlerBase
{
	void DoDataExchange();
}

public interface IGameScene
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IPopupWnd
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IUIOverlay
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}

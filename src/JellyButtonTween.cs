/*
 * Makes a button squash on press and spring back on release with an elastic HOTween. In FENCY mode
 * it scales the tk2d sprite on this object; in CHILD mode it scales the assigned target Transform.
 * Awake captures the rest scale once. OnEnable subscribes to the tk2dUIItem down event and to
 * either up or release, then snaps to rest scale, and OnDisable unsubscribes. isTweeningUp
 * remembers the last direction (up again after OnEnable), so repeated events in the same direction
 * are ignored.
 */
using Holoville.HOTween;

/// <summary>
/// 버튼 누르고 떼면 젤리처럼 튀는 트윈 넣어주는 클래스.
/// </summary>
public class JellyButtonTween : tk2dUIBaseItemControl
{
	/// <summary>
	/// 버튼 뗐을때의 기본사이즈로 돌아오는 방식을 설정하는 열거형.
	/// FENCY는 버튼이 객체에 붙어있을때(기본 object에 스크립트 추가),
	/// CHILD는 버튼이 트윈 시킬 Child를 세팅해줄때 사용.
	/// </summary>
	public enum TWEEN_MODE
	{
		FENCY,
		CHILD,
	}

	private const string TWEEN_KEY = "BUTTON_TWEEN_";
	public TWEEN_MODE mode;

	/// <summary>
	///  tk2dUIItem의 OnUp()과 OnRelease() 의 차이는 버튼이벤트만 체크하므로 Delta가 있는 버튼은 OnRelease가 더 적합하다.
	////  버튼 눌리는 방식에 따라 OnUp()을 호출할지 OnRelease()을 호출할지 결정하기 위해 사용한다.
	/// </summary>
	public bool UseOnReleaseInsteadOfOnUp
	{
		get { return this.useOnReleaseInsteadOfOnUp; }
	}
	[UnityEngine.SerializeField] bool useOnReleaseInsteadOfOnUp;
	/// <summary>
	/// The event OnEnable subscribed to, which OnDisable leaves even if the flag changed since.
	/// </summary>
	private bool isSubscribedToRelease;

	public float onDownScale = 0.9f;
	public float tweenDuration = 1.3f;

	/// <summary>
	/// Set when a tween starts and cleared in OnCompleteTween; TweenButton uses it to finish the
	/// old tween before starting a new one.
	/// </summary>
	private bool isInternalTweenInProgress = false;
	/// <summary>
	/// Starts true to match the rest scale, so a release without a prior press causes no tween.
	/// </summary>
	private bool isTweeningUp = true;

	public UnityEngine.Transform target;
	private UnityEngine.Vector3 targetUpScale;
	private tk2dBaseSprite targetSprite;

	private void Awake() { this.InitData(); }
	
	private void OnEnable()
	{
		if (this.uiItem)
		{
			this.uiItem.OnDown += new System.Action(this.ButtonDown);

			// The event is chosen from the flag's value at enable time.
			this.isSubscribedToRelease = this.useOnReleaseInsteadOfOnUp;
			if (this.useOnReleaseInsteadOfOnUp) {
				this.uiItem.OnRelease += this.ButtonUp;
			}
			else {
				this.uiItem.OnUp += new System.Action(this.ButtonUp);
			}
		}

		// Snaps back to rest scale so a squash left over from before the disable does not persist.
		this.isInternalTweenInProgress = false;
		this.isTweeningUp = true;
		this.SetUpScale();
	}
	
	private void OnDisable()
	{
		if (this.uiItem)
		{
			this.uiItem.OnDown -= new System.Action(this.ButtonDown);
			
			if (this.isSubscribedToRelease) {
				this.uiItem.OnRelease -= new System.Action(this.ButtonUp);
			}
			else {
				this.uiItem.OnUp -= new System.Action(this.ButtonUp);
			}
		}
	}
	
	private void ButtonDown()
	{
		// A zero or negative duration switches to the pressed scale instantly, with no tween.
		if ( this.tweenDuration <= 0.0f ) {
			this.SetDownScale();
		}
		else {
			// Starting from rest scale makes every press shrink from full size.
			this.SetUpScale();
			this.TweenButton( false );
			this.isInternalTweenInProgress = true;
		}
	}
	
	private void ButtonUp()
	{
		if ( this.tweenDuration <= 0.0f ) {
			this.SetUpScale();
		}
		else {
			this.TweenButton( true );
			this.isInternalTweenInProgress = true;
		}
	}

	private void TweenButton( bool isForUp )
	{
		if ( this.isTweeningUp == isForUp ) { return; }
		// Jumps the unfinished tween with this id to its end, so two tweens never fight over the
		// scale.
		if ( this.isInternalTweenInProgress ) { HOTween.Complete( TWEEN_KEY + this.gameObject.name ); }
		this.isTweeningUp = isForUp;

		UnityEngine.Vector3 scale = UnityEngine.Vector3.zero;
		// With rest scale (1,1,1) and onDownScale 0.9, the pressed target is (0.9,0.9,0.9).
		scale = isForUp ? this.targetUpScale : this.targetUpScale * this.onDownScale;

		// The id is built from the object's name, which is how Complete above finds this button's
		// tween.
		TweenParms parm = new TweenParms().
			Id( TWEEN_KEY + this.gameObject.name ).
			Ease( EaseType.EaseOutElastic, 1.2f, 0.15f ).
			OnComplete( this.OnCompleteTween );

		switch (this.mode)
		{
			case TWEEN_MODE.FENCY: {
				// tk2dBaseSprite exposes its scale as a property named "scale", so the sprite is
				// tweened rather than the Transform.
				parm.Prop( "scale", scale );
				HOTween.To( this.targetSprite, this.tweenDuration, parm );
				break;
			}
			case TWEEN_MODE.CHILD: {
				parm.Prop( "localScale", scale );
				HOTween.To( this.target, this.tweenDuration, parm );
				break;
			}
		}
	}

	private void OnCompleteTween() { this.isInternalTweenInProgress = false; }

	/// <summary>
	/// The new value takes effect at the next OnEnable, when events are subscribed again.
	/// </summary>
	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) { this.useOnReleaseInsteadOfOnUp = state; }

	private void SetUpScale() {
		switch (this.mode)
		{
			case TWEEN_MODE.FENCY: {
				this.targetSprite.scale = this.targetUpScale;
				break;
			}
			case TWEEN_MODE.CHILD: {
				this.target.localScale = this.targetUpScale;
				break;
			}
		}
	}

	private void SetDownScale() {
		switch (this.mode)
		{
			case TWEEN_MODE.FENCY: {
				this.targetSprite.scale = this.targetUpScale * this.onDownScale;
				break;
			}
			case TWEEN_MODE.CHILD: {
				this.target.localScale = this.targetUpScale * this.onDownScale;
				break;
			}
		}
	}

	/// <summary>
	/// In CHILD mode, target must be assigned before Awake, because its localScale becomes the rest
	/// scale.
	/// </summary>
	private void InitData()
	{
		switch (this.mode)
		{
			case TWEEN_MODE.FENCY: {
				this.targetSprite = this.transform.GetComponent<tk2dBaseSprite>();
				this.targetUpScale = this.targetSprite.scale;
				break;
			}
			case TWEEN_MODE.CHILD: {
				this.targetUpScale = this.target.localScale;
				break;
			}
		}
	}
}

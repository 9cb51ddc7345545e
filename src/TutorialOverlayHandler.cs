/*
 * Runs one-time tutorials over the match-3 board. A static list of conditions maps a stage number
 * to a tutorial id, and that same id is the name of the coroutine started when the overlay opens.
 * Each tutorial coroutine is a chain of phases. CoProcessPhase enters a phase (curtain, text
 * panel, touchable masks over chosen cells or UI objects, an animated hand), polls the shared
 * current phase until input marks it done, then exits it and waits for the board to settle.
 * JMFRelay move and stable events toggle isStable and can finish a phase, while mask clicks and
 * the skip button end phases or the whole overlay. GetAvailable, which builds the list, must run
 * before Activate, which stores the condition, opens the overlay and records the tutorial in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using PriveLio.Diagnostics;
using PriveLio;

public class TutorialOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	/// <summary>
	/// Length in seconds of every fade and panel slide here; TutorialExit and CoProcessPhase wait
	/// this long so a fade-out finishes before the next step.
	/// </summary>
	const float FADESEC = 0.3f;
	public GameManager gameManager;
	public Transform form;
	public DashBound bound;
	public tk2dSprite hand;
	public tk2dTextMesh msg;
	public Transform board;
	public GameObject nextBtn;
	public GameObject skipBtn;
	public GameObject doneBtn;
	public GameObject curtain;
	public GameObject maskPrefab;
	public GameObject buttons;
	public GameObject contents;
	public Camera cam;
	/// <summary>
	/// Camera local position shared by all instances; it is written elsewhere, applied to cam and
	/// form on entry, and added to focus rectangles in PhaseEnter so they land in this overlay's
	/// frame.
	/// </summary>
	public static Vector3 camPos;
	public GameObject missionTarget;
	
	/// <summary>
	/// Cleared by OnPlayerMove and set by OnBoardStable; WaitForStable spins on it so no phase
	/// starts between a move and the board's stable event.
	/// </summary>
	bool isStable = true;
	
	
	/// <summary>
	/// Endless hand animation of the current block phase; PhaseExit kills and clears it.
	/// </summary>
	Sequence seq;
	
	/// <summary>
	/// One persistent tutorial trigger: id is both the PlayerPrefs key that records it as seen and
	/// the coroutine name started by OnEnterUIOveray, so a new id needs a method of exactly that
	/// name.
	/// </summary>
	public class Condition
	{
		public string id;
		public int themeIdx;
		public Func<int, bool> func;
		public bool isOnce;
		
		public Condition(string _id, Func<int, bool> _func, bool _isOnce)
		{
			id = _id;
			func = _func;
			isOnce = _isOnce;
		}
		
		/// <summary>
		/// With isOnce set, once Done has stored the key this returns false for every stage without
		/// calling func; "tutorial_4" checks true for stage 4 only until Done runs.
		/// </summary>
		public bool Check(int stage)
		{
			if(isOnce && PlayerPrefs.HasKey(id)) return false;
			return func(stage);
		}
		
		public void Done()
		{
			PlayerPrefs.SetInt(id, 1);
		}
	}
	
	/// <summary>
	/// One step of a tutorial. If blks is set, board cells are highlighted; otherwise the focusObj
	/// objects are. PhaseEnter tests blks first.
	/// </summary>
	class Phase
	{
		public List<Point> blks;
		/// <summary>
		/// Indices into blks, not coordinates; only masks at these indices get a PieceTracker, and
		/// a null array gives every listed cell one.
		/// </summary>
		public int[] movableBlks;
		public List<GameObject> focusObj;
		public List<tk2dUIMask> masks;
		/// <summary>
		/// For block phases, the index of the mask the hand starts on; for object phases, the index
		/// into focusObj whose click OnClickTarget replays.
		/// </summary>
		public int pivot;
		/// <summary>
		/// When true, a player move ends the phase, as does a click on a one-cell or object mask;
		/// when false, any click on a mask ends it and moves do not.
		/// </summary>
		public bool isTouchOnTarget;
		public string text;
		public Vector3 textOffset;
		/// <summary>
		/// Set by the input handlers; CoProcessPhase polls it every frame.
		/// </summary>
		public bool done;
		/// <summary>
		/// Invoked at the very end of PhaseEnter, after masks and hand are in place.
		/// </summary>
		public System.Action onEnter;
		public int dir;	// 0 none, 1 up, 2 right, 3 down, 4 left, 5 click
	}
	
	/// <summary>
	/// Phase being shown, or null between phases; the input handlers ignore events while it is
	/// null.
	/// </summary>
	Phase current;
	/// <summary>
	/// Built once, by MakeConditions on the first GetAvailable call, and shared by all instances.
	/// </summary>
	static List<Condition> conditions;
	/// <summary>
	/// Set by Activate before the overlay opens; read by OnEnterUIOveray, MakeMaskFor, PhaseEnter
	/// and OnClickSkip; cleared in OnLeaveUIOveray.
	/// </summary>
	static Condition currentCond;
	
	static float bottomLine;
	static float dlgBound;

	void Awake()
	{
		Director.InspectPublicField(this);
		// World y just above the ad banner at the screen bottom; 0 when no camera is found for
		// this object.
		bottomLine = GetBannerPositionYInWorld(gameObject, 0f);
		// Offset mirrored around y = 0 for placing the text panel and buttons: dlgBound places
		// them on one side, -dlgBound on the other. With bottomLine = -7, dlgBound is 3, so a text
		// offset of -dlgBound puts the panel at y = -3 and buttons at -dlgBound + 2 = -1.
		dlgBound = -bottomLine - 4f;
		// Every interactive part starts hidden; TutorialEnter keeps it so and SetButton and
		// PhaseEnter show it per phase.
		nextBtn.SetActive(false);
		doneBtn.SetActive(false);
		hand.gameObject.SetActive(false);
		buttons.SetActive(false);
		contents.SetActive(false);

	}
	
	public void DoDataExchange()
	{
		
	}
	
	public void OnEnterUIOveray(object param)
	{
		// Marks this as the live overlay so Deactivate has something to close.
		instance = this;
		
		// Removed again in OnLeaveUIOveray; OnPlayerMove both ends touch phases and marks the
		// board unstable.
		JMFRelay.OnPlayerMove += OnPlayerMove;
		JMFRelay.OnBoardStable += OnBoardStable;
		// Aligns the overlay camera and form (at z 0) with the shared camPos before any mask is
		// placed.
		cam.transform.localPosition = camPos;
		form.transform.localPosition = cam.transform.localPosition;
		form.transform.SetLocalPositionZ(0);
		
		// Starts the coroutine whose method name equals the id; "tutorial_6" runs tutorial_6().
		// Activate must already have set currentCond.
		StartCoroutine(currentCond.id);
	}
	
	public void OnLeaveUIOveray()
	{
		// Unsubscribes and stops every coroutine first so no tutorial step keeps running, then
		// PhaseExit removes the live phase's masks and hand.
		instance = null;
		JMFRelay.OnPlayerMove -= OnPlayerMove;
		JMFRelay.OnBoardStable -= OnBoardStable;
		StopAllCoroutines();
		
		if(current != null) PhaseExit(current);
    	// TutorialExit waits FADESEC and then asks the scene to close this overlay.
    	StartCoroutine(TutorialExit());	
		
		currentCond = null;
	}
	
	static void MakeConditions()
	{
		// Adds one condition per tutorial stage, each true for exactly that stage and marked
		// isOnce; list order is the lookup order in GetAvailable.
		Debugger.Assert(conditions == null);
		conditions = new List<Condition>();
		conditions.Add(new Condition("tutorial_1", (stage) => stage == 1, true));
		conditions.Add(new Condition("tutorial_2", (stage) => stage == 2, true));
		conditions.Add(new Condition("tutorial_3", (stage) => stage == 3, true));
		conditions.Add(new Condition("tutorial_4", (stage) => stage == 4, true));
		conditions.Add(new Condition("tutorial_5", (stage) => stage == 5, true));
		conditions.Add(new Condition("tutorial_6", (stage) => stage == 6, true));
		conditions.Add(new Condition("tutorial_9", (stage) => stage == 9, true));
		conditions.Add(new Condition("tutorial_12", (stage) => stage == 12, true));
		conditions.Add(new Condition("tutorial_13", (stage) => stage == 13, true));
		conditions.Add(new Condition("tutorial_15", (stage) => stage == 15, true));
		conditions.Add(new Condition("tutorial_16", (stage) => stage == 16, true));
		conditions.Add(new Condition("tutorial_18", (stage) => stage == 18, true));
		conditions.Add(new Condition("tutorial_25", (stage) => stage == 25, true));
		conditions.Add(new Condition("tutorial_27", (stage) => stage == 27, true));
		conditions.Add(new Condition("tutorial_31", (stage) => stage == 31, true));
		conditions.Add(new Condition("tutorial_61", (stage) => stage == 61, true));
		conditions.Add(new Condition("tutorial_76", (stage) => stage == 76, true));
		conditions.Add(new Condition("tutorial_91", (stage) => stage == 91, true));
		conditions.Add(new Condition("tutorial_106", (stage) => stage == 106, true));
		conditions.Add(new Condition("tutorial_136", (stage) => stage == 136, true));
		conditions.Add(new Condition("tutorial_156", (stage) => stage == 156, true));
		conditions.Add(new Condition("tutorial_216", (stage) => stage == 216, true));
		conditions.Add(new Condition("tutorial_236", (stage) => stage == 236, true));
		conditions.Add(new Condition("tutorial_256", (stage) => stage == 256, true));
		conditions.Add(new Condition("tutorial_296", (stage) => stage == 296, true));
		conditions.Add(new Condition("tutorial_336", (stage) => stage == 336, true));
		conditions.Add(new Condition("tutorial_376", (stage) => stage == 376, true));
		conditions.Add(new Condition("tutorial_416", (stage) => stage == 416, true));
		conditions.Add(new Condition("tutorial_456", (stage) => stage == 456, true));
		conditions.Add(new Condition("tutorial_516", (stage) => stage == 516, true));
		conditions.Add(new Condition("tutorial_576", (stage) => stage == 576, true));
		conditions.Add(new Condition("tutorial_636", (stage) => stage == 636, true));
		conditions.Add(new Condition("tutorial_696", (stage) => stage == 696, true));
		conditions.Add(new Condition("tutorial_756", (stage) => stage == 756, true));
		conditions.Add(new Condition("tutorial_816", (stage) => stage == 816, true));
		conditions.Add(new Condition("tutorial_876", (stage) => stage == 876, true));
		conditions.Add(new Condition("tutorial_936", (stage) => stage == 936, true));
	}
	
	/// <summary>
	/// Returns the id of the first condition whose Check passes, or null. Each stage number appears
	/// in only one condition, so stage 9 yields "tutorial_9" until it has been activated once, and
	/// stage 10 always yields null.
	/// </summary>
	public static string GetAvailable(int stage)
	{
		if(conditions == null) MakeConditions();
		foreach(var cond in conditions) if(cond.Check(stage)) return cond.id;
		return null;
	}
	
	/// <summary>
	/// Needs conditions, so GetAvailable must have run at least once; an unknown id does nothing.
	/// currentCond is set before ShowOverlay because entering the overlay reads it, and Done marks
	/// the tutorial seen at once, so it will not return even if skipped.
	/// </summary>
	public static void Activate(string condId)
	{
		foreach(var cond in conditions) if(cond.id == condId)
		{
			currentCond = cond;
			Scene.ShowOverlay("TutorialOverlay");
			cond.Done();
			break;
		}					
	}
	
	/// <summary>
	/// Closes the overlay only while it is entered; otherwise nothing happens.
	/// </summary>
	public static void Deactivate()
	{
		if(instance != null) Scene.CloseOverlay("TutorialOverlay");
	}
	/// <summary>
	/// Null while this GameObject is inactive or no condition is active.
	/// </summary>
	public string GetActiveTutorialId()
	{
		if (!gameObject.activeSelf)
			return null;

		if (currentCond == null)
			return null;

		return currentCond.id;
	}
	/// <summary>
	/// Common start of every tutorial: hides hand, buttons and contents, waits one frame, then
	/// waits until the board reports stable.
	/// </summary>
	IEnumerator TutorialEnter()
	{
		hand.gameObject.SetActive(false);
		buttons.SetActive(false);
		contents.SetActive(false);

		yield return null;

		yield return StartCoroutine(WaitForStable());
	}
	
	/// <summary>
	/// Ends a tutorial after the last fade-out has had FADESEC to play.
	/// </summary>
	IEnumerator TutorialExit()
	{
		yield return new WaitForSeconds(FADESEC);
		Scene.CloseOverlay("TutorialOverlay");
	}
	
	/// <summary>
	/// Returns at once when isStable is already true; otherwise yields frame by frame until
	/// OnBoardStable sets it.
	/// </summary>
	IEnumerator WaitForStable()
	{
		while(!isStable)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Skip and done share offsetX and the whole button row moves to butonPosY. PhaseExit hides the
	/// row, so tutorials call this before each phase.
	/// </summary>
	void SetButton(bool activeSkip, bool activeNext, bool activeDone, float butonPosY, float offsetX)
	{
		skipBtn.transform.SetLocalPositionX(offsetX);
		doneBtn.transform.SetLocalPositionX(offsetX);
		buttons.transform.SetLocalPositionY(butonPosY);
		buttons.SetActive(true);
		skipBtn.SetActive(activeSkip);
		nextBtn.SetActive(activeNext);
		doneBtn.SetActive(activeDone);
	}

	/// <summary>
	/// Three phases: a drag on the highlighted cells, then two messages over the mission target.
	/// The skip button is offered first, then skip and next, then done.
	/// </summary>
	IEnumerator tutorial_1()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		// Cells (5,7),(5,8),(6,8),(7,8); pivot 0 puts the hand on (5,7) and dir 1 slides it up.
		var phase = MakeExplicitBlockPhase(
			new int[]{5,7,5,8,6,8,7,8},
			0,
			1,
			"Match 3 of the same candies\nto collect them!",
			new Vector3(0f, -dlgBound, 0f));
		// Only (5,7) and (5,8) get a PieceTracker.
		phase.movableBlks = new int[]{0,1};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(true, true, false, -dlgBound + 2f, 1.5f);
		// Object phase with targeted false: any click on the mission target's mask ends it, player
		// moves do not.
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"Help me to collect\nthe candies to reach the goal!",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));
		
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"Keep collect the candies\nuntil it completes.",
			new Vector3(0f, -dlgBound, 0f));
		nextBtn.SetActive(false);
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Two drag phases that each need a move to finish, then a closing message over the mission
	/// target.
	/// </summary>
	IEnumerator tutorial_2()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		// Cells (4,6),(5,6),(6,6),(7,6),(5,7); pivot 4 is (5,7) and dir 3 slides down; movable
		// indices 1 and 4 are (5,6) and (5,7).
		var phase = MakeExplicitBlockPhase(
			new int[]{4,6,5,6,6,6,7,6,5,7},
			4,
			3,
			"Match 4 of the same candies\nand see what happens!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{1,4};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(true, false, false, -dlgBound + 2f, 1.5f);
		// Cells (5,6),(6,6),(7,6),(7,7); hand on (7,7) sliding down; movable are (7,6) and (7,7).
		phase = MakeExplicitBlockPhase(
			new int[]{5,6,6,6,7,6,7,7},
			3,
			3,
			"Well done! Match again\nand watch what it does!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"Isn't it awesome?",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Four drag phases and a closing message; the last two drag phases move text and buttons to
	/// the opposite side of the screen.
	/// </summary>
	IEnumerator tutorial_3()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		// Column x = 2 from y 8 down to 5 plus (3,7),(4,7); hand on (2,8) sliding down; movable
		// are (2,8) and (2,7).
		var phase = MakeExplicitBlockPhase(
			new int[]{2,8,2,7,2,6,2,5,3,7,4,7},
			0,
			3,
			"Now, let's make L shape!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{0,1};
		yield return StartCoroutine(CoProcessPhase(phase));

        SetButton(true, false, false, -dlgBound + 1.5f, 1.5f);
		phase = MakeExplicitBlockPhase(
			new int[]{1,4,2,4,3,4,2,5},
			3,
			3,
			"Ahh, look so delicious.\nNow use it to see the amazing thing.",
			new Vector3(0f, -dlgBound - 0.5f, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));

        SetButton(true, false, false, -dlgBound + 1.5f, 1.5f);
		phase = MakeExplicitBlockPhase(
			new int[]{5,5,6,4,6,5,6,6,6,7,7,5},
			1,
			1,
			"You are getting it, eh? Let's make T shape!",
			new Vector3(0f, -dlgBound - 0.5f, 0f));
		phase.movableBlks = new int[]{1,2};
		yield return StartCoroutine(CoProcessPhase(phase));

        // Buttons go to the dlgBound side with x offset 4, matching the text offset of dlgBound +
        // 0.5 below.
        SetButton(true, false, false, dlgBound - 2.5f, 4f);
		phase = MakeExplicitBlockPhase(
			new int[]{5,3,6,3,7,3,6,4},
			3,
			3,
			"Excellent!\nLet’s Match once more",
			new Vector3(0f, dlgBound + 0.5f, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"Now you can collect the candies with various way!\nYou can learn more after you finishing the stage!",
			new Vector3(0f, -dlgBound, 0f));
		msg.scale = new Vector3(0.52f, 0.52f, 1f); // narrow space
		yield return StartCoroutine(CoProcessPhase(phase));
		// Restores the usual text scale once the long message has gone, so later phases are not
		// left shrunk.
		msg.scale = new Vector3(0.55f, 0.55f, 1f);

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Two drag phases followed by a closing message over the mission target.
	/// </summary>
	IEnumerator tutorial_4()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 1f, 1.5f);

		// Column x = 6 from y 3 to 7 plus (5,5); pivot 5 is (5,5) and dir 2 slides right; movable
		// are (6,5) and (5,5).
		var phase = MakeExplicitBlockPhase(
			new int[]{6,3,6,4,6,5,6,6,6,7,5,5},
			5,
			2,
			"If you match five candies,\nRainbow Lollipop will be appear.",
			new Vector3(0f, -dlgBound - 1f, 0f));
		phase.movableBlks = new int[]{2,5};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(true, false, false, -dlgBound + 1f, 1.5f);
		// No movableBlks, so both masks get a PieceTracker; the hand on (6,3) slides right.
		phase = MakeExplicitBlockPhase(
			new int[]{6,3,7,3},
			0,
			2,
			"Wow, What a surprise! Collect the same candies\nby changing the location of\nthe Rainbow Lollipop and the candy.",
			new Vector3(0f, -dlgBound - 1f, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"You can collect all of the purple\nand blue candies with Rainbow Lollipop.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// One drag from (5,6) to the right onto (6,6), then a closing message.
	/// </summary>
	IEnumerator tutorial_5()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{5,6,6,6},
			0,
			2,
			"See what happens\nwhen you swap 2 special lollipops.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"See the effect\nwhen you swap 2 special lollipops.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Runs one drag phase and then hands over: it grants the hammer through a reward popup whose
	/// close callback starts TutorialItemHammer, which finishes the tutorial. This coroutine itself
	/// never calls TutorialExit.
	/// </summary>
	IEnumerator tutorial_6()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, dlgBound - 3f, 4f);
		
		var phase = MakeExplicitBlockPhase(
			new int[]{4,0,5,0,5,1,5,2},
			0,
			2,
			"You can match Marshmallow!\nwith the same color of the candies.",
			new Vector3(0f, dlgBound, 0f));
		phase.movableBlks = new int[]{0,1};
		yield return StartCoroutine(CoProcessPhase(phase));

		var rewardInfo = new RewardItem();
		rewardInfo.Count = 4;
		rewardInfo.Title = "Free Booster";
		rewardInfo.Description = "Honeybee gives you\nfour hammers!";
		rewardInfo.Type = REWARD_ITEM_TYPE.HAMMER;
		rewardInfo.From = "tutorial";
		// HammerUnlocked is saved before the popup is queued; OnClickSkip checks this flag, so a
		// skip from here on grants no extra hammers.
		DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		// Runs when the popup closes: refreshes the item buttons before the next phase looks up
		// "item_hammer" by name.
		Scene.QueuePopup("RewardPopup", rewardInfo, (object close)=>{
			Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
			StartCoroutine(TutorialItemHammer());
		});
	}
	
	/// <summary>
	/// Two phases: a click on the hammer button, whose click OnClickTarget replays, then a click on
	/// the single cell (4,0), which ends the phase because the mask covers one cell.
	/// </summary>
	IEnumerator TutorialItemHammer()
	{
		SetButton(true, false, false, dlgBound - 3f, 4f);
		
		var phase = MakePhase(new GameObject[]{GameObject.Find("item_hammer")},
			0,
			true,
			"Click a candy on the board\nafter you click the Candy Hammer.",
			new Vector3(0f, dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		// No button is shown during the cell step.
		SetButton(false, false, false, dlgBound - 3f, 4f);
		phase = MakeExplicitBlockPhase(
			new int[]{4,0},
			0,
			5,
			"You can use Candy Hammer to smash it\nBeaware of the Marshmallow\nHungry Marshmallow will eat the candies.",
			new Vector3(0f, dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// One message phase over a large block of cells, with only the done button.
	/// </summary>
	IEnumerator tutorial_9()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 0.5f, 1.5f);

		// A 5 x 5 block, x 2..6 and y 2..6, listed row by row from y 6 down. Dir 0 means no hand;
		// with many cells a click does not end it, so only a player move does.
		var phase = MakeExplicitBlockPhase(
			new int[]{2,6,3,6,4,6,5,6,6,6,2,5,3,5,4,5,5,5,6,5,2,4,3,4,4,4,5,4,6,4,2,3,3,3,4,3,5,3,6,3,2,2,3,2,4,2,5,2,6,2},
			0,
			0,
			"Jenny needs more Crackers too!\nMatch the candies to Help her!",
			new Vector3(0f, -dlgBound - 1.5f, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Grants four honey brushes and saves the wallet and unlock flag, refreshes the item buttons,
	/// then waits 0.2 s before finding the brush button by name.
	/// </summary>
	IEnumerator tutorial_12()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, dlgBound - 3f, 4f);

		Phase phase = null;
		Wallet.Gain("honey_brush", 4, "tutorial");
		Wallet.Save();
		
		DataContainer<Data.Root>.Data.gameData.record.HoneyBrushUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");

		yield return new WaitForSeconds(0.2f);
		
		phase = MakePhase(new GameObject[]{GameObject.Find("item_honey_brush")},
			0,
			true,
			"You can clean a horizontal line\nwith the Honey Brush! Great, eh?",
			new Vector3(0f, dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, false, dlgBound - 3f, 4f);
		// One cell (0,2) with dir 5, the tapping hand; a click on it ends the phase.
		phase = MakeExplicitBlockPhase(
			new int[]{0,2},
			0,
			5,
			"Touch the line that you want to remove.",
			new Vector3(0f, dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// One message phase over a row of cells with only the done button.
	/// </summary>
	IEnumerator tutorial_13()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, dlgBound - 3f, 4f);

		// Row y = 2, x 0..8. With touch off, no hand is drawn despite dir 5, and any mask click
		// ends the phase. This id also makes MakeMaskFor and PhaseEnter stretch the masks and
		// outline.
		var phase = MakeExplicitBlockPhase(
			new int[]{0,2,1,2,2,2,3,2,4,2,5,2,6,2,7,2,8,2},
			0,
			5,
			"Bring the Ice cream & Candy to the bottom.",
			new Vector3(0f, dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Grants four honey sticks, saves, then runs a button-click phase and a one-cell tap phase at
	/// (3,7).
	/// </summary>
	IEnumerator tutorial_15()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, dlgBound - 3f, 4f);

		Wallet.Gain("honey_stick", 4, "tutorial");
		Wallet.Save();
		
		DataContainer<Data.Root>.Data.gameData.record.HoneyStickUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");

		var phase = MakePhase(new GameObject[]{GameObject.Find("item_honey_stick")},
			0,
			true,
			"The Honey Stick spread honey on a vertical line.\nClick any line and remove an entire column of candy!",
			new Vector3(0f, dlgBound, 0f));
		msg.scale = new Vector3(0.5f, 0.5f, 1f); // narrow space
		yield return StartCoroutine(CoProcessPhase(phase));
		msg.scale = new Vector3(0.55f, 0.55f, 1f);
		// Buttons move to the -dlgBound side for the cell step, where the text also moves.
		SetButton(false, false, false, -dlgBound + 2f, 1.5f);

		phase = MakeExplicitBlockPhase(
			new int[]{3,7},
			0,
			5,
			"Touch the line that you want to remove.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// A single message over the mission target; any click on its mask closes it.
	/// </summary>
	IEnumerator tutorial_16()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakePhase(new GameObject[]{missionTarget},
			0,
			false,
			"We need more doughnut!\nMake a match next to a doughnut to break it\nand clear the way",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Grants four magic wands, saves, then runs a button-click phase and a one-cell tap phase at
	/// (4,4).
	/// </summary>
	IEnumerator tutorial_18()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		Wallet.Gain("magic_wand", 4, "tutorial");
		Wallet.Save();
		
		DataContainer<Data.Root>.Data.gameData.record.MagicWandUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
		
		var phase = MakePhase(new GameObject[]{GameObject.Find("item_magic_wand")},
			0,
			true,
			"The Magic Wand removes all the same colors \non the board.\nNow Click the Magic Wand.",
			new Vector3(0f, -dlgBound, 0f));
		msg.scale = new Vector3(0.5f, 0.5f, 1f); // narrow space
		yield return StartCoroutine(CoProcessPhase(phase));
		msg.scale = new Vector3(0.55f, 0.55f, 1f);
		
		SetButton(false, false, false, -dlgBound + 2f, 1.5f);
		buttons.SetActive(true);		
		phase = MakeExplicitBlockPhase(
			new int[]{4,4},
			0,
			5,
			"Select a Candy that you want to remove.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Grants four lollipop switchers, then three clicks in a row: the switcher button, cell (3,8),
	/// then cell (3,1), with the text moved to the dlgBound side for the last.
	/// </summary>
	IEnumerator tutorial_25()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		Wallet.Gain("change_lollipop", 4, "tutorial");
		Wallet.Save();
		
		DataContainer<Data.Root>.Data.gameData.record.ChangeLollipopUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
		
		var phase = MakePhase(new GameObject[]{GameObject.Find("item_change_lollipop")},
			0,
			true,
			"Jenny gave you the Lollipop Switcher!\nFirst, Touch this Lollipop Switcher!",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, false, -dlgBound + 2f, 1.5f);
		phase = MakeExplicitBlockPhase(
			new int[]{3,8},
			0,
			5,
			"Well done, Click the Cake.",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, false, dlgBound - 3f, 4f);
		phase = MakeExplicitBlockPhase(
			new int[]{3,1},
			0,
			5,
			"Next, Choose the Candy that you want to switch.",
			new Vector3(0f, dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	IEnumerator tutorial_27()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		Wallet.Gain("mystic_powder", 4, "tutorial");
		Wallet.Save();
		
		DataContainer<Data.Root>.Data.gameData.record.MysticPowderUnlocked = true;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");

		// Replaces the layout set just above before any phase is entered, so only the done button
		// is seen in this tutorial.
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);		
		var phase = MakePhase(new GameObject[]{GameObject.Find("item_mystic_powder")},
			0,
			true,
			"Jenny gave you the Mystic Powder.\nDrag your finger on the 5 candies to collect them",
			new Vector3(0f, -dlgBound, 0f));
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// One message phase over two rows of cells, closed by a mask click.
	/// </summary>
	IEnumerator tutorial_31()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		// Row y = 5 at x 2..4 and 6..8, and row y = 4 at x 2..8; touch off.
		var phase = MakeExplicitBlockPhase(
			new int[]{2,5,3,5,4,5,6,5,7,5,8,5,2,4,3,4,4,4,5,4,6,4,7,4,8,4},
			0,
			5,
			"The Pancakes are blocking our way!\nMake a match next to the Pancake to clear them.",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (4,8),(5,6),(5,7),(5,8); hand on (4,8) sliding right; movable are (4,8) and (5,8).
	/// </summary>
	IEnumerator tutorial_61()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{4,8,5,6,5,7,5,8},
			0,
			2,
			"Save the poor candies in the Cage!\nMake a color match next to the Chocolate Cage\nto break it",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{0,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Column x = 3 from y 4 to 7 plus (4,6); hand on (4,6) sliding left; movable are (3,6) and
	/// (4,6).
	/// </summary>
	IEnumerator tutorial_76()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,4,3,5,3,6,3,7,4,6},
			4,
			4,
			"Make a match with same color next to\nit to remove it!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,4};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Cells (4,3),(4,4),(4,5),(5,5); hand on (5,5) sliding left; movable are (4,5) and (5,5).
	/// </summary>
	IEnumerator tutorial_91()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{4,3,4,4,4,5,5,5},
			3,
			4,
			"Make a color match with the Move Bomb\nto stop it before it explodes!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (4,4),(4,3),(3,3),(2,3); hand on (4,4) sliding down; movable are (4,4) and (4,3).
	/// </summary>
	IEnumerator tutorial_106()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{4,4,4,3,3,3,2,3},
			0,
			3,
			"Match same color next to the Mystery Hat\nto see what's inside!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{0,1};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// A 2 x 2 block, x 1..2 and y 6..7, touch off; a mask click ends it.
	/// </summary>
	IEnumerator tutorial_136()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{1,6,1,7,2,6,2,7},
			0,
			5,
			"The Candy Changer will replace\ncolor of the candies per each move.",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Two 2 x 2 blocks at x 2..3 and x 5..6, both on y 5..6, touch off.
	/// </summary>
	IEnumerator tutorial_156()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{2,5,2,6,3,5,3,6,5,5,5,6,6,5,6,6},
			0,
			5,
			"The Jenny's Plate rotates ingredients\nat 90 degrees per each move.",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (3,6),(4,6),(5,6),(4,5); hand on (4,5) sliding up; movable are (4,6) and (4,5).
	/// </summary>
	IEnumerator tutorial_216()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,6,4,6,5,6,4,5},
			3,
			1,
			"Make 2 matches next to a Chocolate\nto crumble it and clear the way!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// A touch-off message over five cell groups, then a drag phase.
	/// </summary>
	IEnumerator tutorial_236()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		// Five 2 x 2 groups: x 1..2 at y 1..2 and y 4..5, x 4..5 at y 7..8, and x 7..8 at y 1..2
		// and y 4..5.
		var phase = MakeExplicitBlockPhase(
			new int[]{1,1,2,1,1,2,2,2,1,4,2,4,1,5,2,5,4,7,5,7,4,8,5,8,7,1,8,1,7,2,8,2,7,4,8,4,7,5,8,5},
			0,
			5,
			"In a few days, it is Jenny's mother's birthday.\nPlease help her gather the cake.",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		// Cells (4,6),(5,6),(6,6),(6,7); hand on (6,7) sliding down; movable are (6,6) and (6,7).
		phase = MakeExplicitBlockPhase(
			new int[]{4,6,5,6,6,6,6,7},
			3,
			3,
			"Make 8 matches next to a cake to collect it.",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,3};
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (3,5),(4,5),(5,5),(3,6); hand on (3,6) sliding down; movable are (3,5) and (3,6).
	/// </summary>
	IEnumerator tutorial_256()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,5,4,5,5,5,3,6},
			3,
			3,
			"Match all colors next to the Candy Jar\nto clear the board",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{0,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Same cells, hand and movable pair as tutorial_216.
	/// </summary>
	IEnumerator tutorial_296()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,6,4,6,5,6,4,5},
			3,
			1,
			"Magic Candy changes color by itself\non every turn!\nMatch the same color next to the Magic Candy!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Single cell (4,0) with touch off and the skip button rather than done; a click on the cell
	/// ends it.
	/// </summary>
	IEnumerator tutorial_336()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, false, false, dlgBound - 3f, 4f);

		var phase = MakeExplicitBlockPhase(
			new int[]{4,0},
			0,
			5,
			"Collect the Honey by matching next to\nit to stop it from growing!",
			new Vector3(0f, dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// One touch-off message over a ring of cells, with text and buttons on the dlgBound side.
	/// </summary>
	IEnumerator tutorial_376()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, dlgBound - 2.5f, 1.5f);

		// Outline of the rectangle x 0..8, y 0..4: full rows at y 0 and y 4, and x 0 and x 8 for y
		// 1..3.
		var phase = MakeExplicitBlockPhase(
			new int[]{0,0,1,0,2,0,3,0,4,0,5,0,6,0,7,0,8,0,0,1,8,1,0,2,8,2,0,3,8,3,0,4,1,4,2,4,3,4,4,4,5,4,6,4,7,4,8,4},
			0,
			5,
			"Every turn you make, the conveyer belt will move!",
			new Vector3(0f, dlgBound + 0.5f, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Single cell (4,4), touch off, text on the dlgBound side.
	/// </summary>
	IEnumerator tutorial_416()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, dlgBound - 2.5f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{4,4},
			0,
			5,
			"If there’s no Honey on the board.\nthe Honey Jar will create more!",
			new Vector3(0f, dlgBound + 0.5f, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// A touch-off message phase with skip and next buttons, then a drag phase with the done
	/// button.
	/// </summary>
	IEnumerator tutorial_456()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, true, false, -dlgBound + 2f, 1.5f);

		// Three short lines: x = 1 at y 3..5, y = 6 at x 3..5, and x = 7 at y 3..5.
		var phase = MakeExplicitBlockPhase(
			new int[]{1,3,1,4,1,5,3,6,4,6,5,6,7,3,7,4,7,5},
			0,
			5,
			"Ribbons block game pieces\nfrom passing through\nand can be destroyed!",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		// Row y = 5 at x 0..3 plus (2,6); hand on (2,6) sliding down; movable are (2,5) and (2,6).
		phase = MakeExplicitBlockPhase(
			new int[]{0,5,1,5,2,5,3,5,2,6},
			4,
			3,
			"Matches can still be made through ribbons.\ngive it a try to see what I mean.",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,4};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// A 2 x 2 block, x 3..4 and y 2..3, touch off.
	/// </summary>
	IEnumerator tutorial_516()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,2,4,2,3,3,4,3},
			0,
			5,
			"Make a match next to the Candy Tree\nenough times and it will pop!",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// A drag phase and then a touch-off message over a 3 x 3 area.
	/// </summary>
	IEnumerator tutorial_576()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(true, true, false, -dlgBound + 2f, 1.5f);

		// Cells (3,5),(4,5),(5,5),(4,4); hand on (4,4) sliding up; movable are (4,5) and (4,4).
		var phase = MakeExplicitBlockPhase(
			new int[]{3,5,4,5,5,5,4,4},
			3,
			1,
			"The Honey Bread can be moved!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		SetButton(false, false, true, -dlgBound + 2f, 1.5f);
		// The 3 x 3 block x 3..5, y 3..5.
		phase = MakeExplicitBlockPhase(
			new int[]{3,5,4,5,5,5,3,4,4,4,5,4,3,3,4,3,5,3},
			0,
			5,
			"When the Honey Bread is cleared,\nit will leave behind a honey\nthat will start spreading out.",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (1,1) and (7,1), touch off; text sits at y 0 and buttons at y 2 instead of a dlgBound
	/// offset.
	/// </summary>
	IEnumerator tutorial_636()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{1,1,7,1},
			0,
			5,
			"Candies on the Switch Funnel\nwill teleport between other funnels!",
			new Vector3(0f, 0f, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Column x = 2 from y 5 to 8; hand on (2,5) sliding up; movable are (2,5) and (2,6).
	/// </summary>
	IEnumerator tutorial_696()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{2,5,2,6,2,7,2,8},
			0,
			1,
			"Make a match next to it,\nand the Meringue cookie will turn into\na candy of the same color.",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{0,1};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (2,5),(3,5),(4,5),(4,6); hand on (4,6) sliding down; movable are (4,5) and (4,6).
	/// </summary>
	IEnumerator tutorial_756()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{2,5,3,5,4,5,4,6},
			3,
			3,
			"Match next to Frying pans\nto meet your Pancakes goals.\nFrying pans will give you Pancakes to help you!",
			new Vector3(0f, -dlgBound, 0f));
		phase.movableBlks = new int[]{2,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Row y = 6 at x 1..3 and 5..7, touch off.
	/// </summary>
	IEnumerator tutorial_816()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, -dlgBound + 2f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{1,6,2,6,3,6,5,6,6,6,7,6},
			0,
			5,
			"Lollipops that go through the glazer\nneed an additional match to clear them!",
			new Vector3(0f, -dlgBound, 0f));
		phase.isTouchOnTarget = false;
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Cells (3,1),(4,1),(5,1),(3,2); hand on (3,2) sliding down; movable are (3,1) and (3,2).
	/// </summary>
	IEnumerator tutorial_876()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, dlgBound - 2.5f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,1,4,1,5,1,3,2},
			3,
			3,
			"Match next to Muffin Cup!\nMuffin Cup will give you Special Lollipop\nto help you!",
			new Vector3(0f, dlgBound + 0.5f, 0f));
		phase.movableBlks = new int[]{0,3};
		yield return StartCoroutine(CoProcessPhase(phase));

		yield return StartCoroutine(TutorialExit());
	}
	
	/// <summary>
	/// Cells (3,1),(4,1),(5,1),(4,2); hand on (4,2) sliding down; movable are (4,1) and (4,2).
	/// </summary>
	IEnumerator tutorial_936()
	{
		yield return StartCoroutine(TutorialEnter());
		SetButton(false, false, true, dlgBound - 2.5f, 1.5f);

		var phase = MakeExplicitBlockPhase(
			new int[]{3,1,4,1,5,1,4,2},
			3,
			3,
			"Collect 3 in the jar for a special treat!\nThese jars collect pieces matching their color.",
			new Vector3(0f, dlgBound + 0.5f, 0f));
		phase.movableBlks = new int[]{1,3};
		yield return StartCoroutine(CoProcessPhase(phase));


		yield return StartCoroutine(TutorialExit());
	}

	/// <summary>
	/// Both ends are inclusive, x outer and y inner: (0,1,0,2) gives 2 * 3 = 6 points
	/// (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
	/// </summary>
	Point[] MakePointRange(int xfrom, int xto, int yfrom, int yto)
	{
		var pts = new Point[(xto - xfrom + 1) * (yto - yfrom + 1)];
		int i = 0;
		for(int x = xfrom; x <= xto; x ++)
		{
			for(int y = yfrom; y <= yto; y++)
			{
				pts[i++] = new Point(x, y);
			}
		}
        
		return pts;
	}
	
	/// <summary>
	/// Builds a cutout over one board cell as a child of this overlay. The mask always gets a sized
	/// collider and a tk2dUIItem routed to OnClickTarget; touch only decides whether a PieceTracker
	/// tied to the cell's PT is added.
	/// </summary>
	tk2dUIMask MakeMaskFor(Board board, bool touch)
	{
		Debugger.Assert(board != null, "TutorialOverlayHandler.MakeMaskFor : board is null");
		
		var go = Instantiate(maskPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		
		var mask = go.GetComponent<tk2dUIMask>();
		GameObject target;
		// A cell without a piece object is sized from its back panel, or its front panel when
		// there is no back.
		if(board.Piece == null || board.Piece.GO == null) // if panel
		{
			target = board.Panel[BoardPanel.TYPE.BACK];
			if(target == null) target = board.Panel[BoardPanel.TYPE.FRONT];
		}
		else
			target = board.Piece.GO;

		Debugger.Assert(target != null, "Tutorial - target is null (id" + currentCond.id);
		
		var bound = GetActivedRenderBound(target);
		// Taken before the tutorial_13 stretch: a cell 1.0 tall gives offsetY 0.2 and a box 1.2
		// tall, later shifted down 0.2, or 0.1 when cam.aspect is at most 0.6.
		var offsetY = bound.size.y * 0.2f;
		if(currentCond.id == "tutorial_13")
		{
			bound.size = new Vector2(bound.size.x, bound.size.y*1.2f);
		}
		Vector2 size = new Vector2(bound.size.x, bound.size.y);
		// The hole is 0.02 narrower and shorter than the rendered bounds.
		mask.size = size - new Vector2(0.02f, 0.02f);
		mask.Build();
		
		var item = go.AddComponent<tk2dUIItem>();
		item.isHoverEnabled = false;
		item.sendMessageTarget = gameObject;
		item.OnClickUIItem += OnClickTarget;
		
		var col = go.GetComponent<BoxCollider>();
		col.size = new Vector3(size.x, size.y,1);
		// Receives true only for indices listed in movableBlks, or for every cell when that array
		// is null.
		if(touch) // 하나라도 피스 움직일 수 있다면
		{
			var pt = go.AddComponent<PieceTracker>();
			pt.PT = board.PT;
		}
		
		go.transform.localPosition = target.transform.localPosition;
		// Every mask sits at local z 1.2, whichever overload builds it.
		go.transform.SetLocalPositionZ(1.2f);
		
		if(currentCond.id == "tutorial_13")
		{
			var pos = go.transform.localPosition;
			if(cam.aspect > 0.6f)
			{
				pos.y -= offsetY;
			}
			else
				pos.y -= offsetY * 0.5f;
			go.transform.localPosition = pos;
		}
		return mask;
	}
	
	/// <summary>
	/// Cutout over an arbitrary object; with touch false no tk2dUIItem is added and the collider
	/// keeps the prefab's size.
	/// </summary>
	tk2dUIMask MakeMaskFor(GameObject target, bool touch)
	{
		
		Debugger.Assert(target != null, "TutorialOverlayHandler.MakeMaskFor : target is null");
		
		var go = Instantiate(maskPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		
		var mask = go.GetComponent<tk2dUIMask>();
		
		var bound = GetActivedRenderBound(target);
		Vector2 size = new Vector2(bound.size.x, bound.size.y);
		mask.size = size - new Vector2(0.02f, 0.02f);
        mask.Build();

        if(touch)
        {
			var item = go.AddComponent<tk2dUIItem>();
			item.isHoverEnabled = false;
			item.sendMessageTarget = gameObject;
			item.OnClickUIItem += OnClickTarget;
		
			var col = go.GetComponent<BoxCollider>();
			col.size = new Vector3(size.x, size.y,1);
		}
		
		go.transform.localPosition = target.transform.localPosition;
		go.transform.SetLocalPositionZ(1.2f);
		
		return mask;
	}
	
	/// <summary>
	/// Cutout over a precomputed area, used by object phases. With touch false the collider is
	/// disabled, so the mask catches no clicks; the bounds center is used directly as local
	/// position.
	/// </summary>
	tk2dUIMask MakeMaskFor(Bounds bound, bool touch)
	{		
		var go = Instantiate(maskPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		
		var mask = go.GetComponent<tk2dUIMask>();
		
		Vector2 size = new Vector2(bound.size.x, bound.size.y);
		mask.size = size - new Vector2(0.02f, 0.02f);
		mask.Build();

		var col = go.GetComponent<BoxCollider>();

        if(touch)
        {
			var item = go.AddComponent<tk2dUIItem>();
			item.isHoverEnabled = false;
			item.sendMessageTarget = gameObject;
			item.OnClickUIItem += OnClickTarget;
		
			col.enabled = true;
			col.size = new Vector3(size.x, size.y,1);
		}
		else
			col.enabled = false;
		
		go.transform.localPosition = bound.center;
		go.transform.SetLocalPositionZ(1.2f);
		
		return mask;
	}
	
	/// <summary>
	/// pts is a flat list of x,y pairs read two at a time, so its length must be even; {4,0} gives
	/// the single cell (4,0). Touch on target is the default; callers adjust movableBlks or
	/// isTouchOnTarget afterwards.
	/// </summary>
	Phase MakeExplicitBlockPhase(int[] pts, int pivot, int dir, string txt, Vector3 txtOffset)
	{
		Debugger.Assert(pts != null, "TutorialOverlayHandler.MakeExplicitBlockPhase : pts is null");
		
		var phase = new Phase();
		phase.dir = dir;
		phase.isTouchOnTarget = true;
		phase.blks = new List<Point>();
		phase.pivot = pivot;
		
		for(int i = 0; i < pts.Length; i+=2)
		{
			phase.blks.Add(new Point(pts[i], pts[i+1]));
		}
		
		phase.text = txt;
		phase.textOffset = txtOffset;
		
		return phase;
	}
	
	/// <summary>
	/// targeted becomes isTouchOnTarget and pivot indexes focus; blks stays null, so PhaseEnter
	/// takes the object branch.
	/// </summary>
	Phase MakePhase(GameObject[] focus, int pivot, bool targeted, string txt, Vector3 txtOffset)
	{
		Debugger.Assert(focus != null, "TutorialOverlayHandler.MakePhase : focus is null");
		
		var phase = new Phase();
		phase.isTouchOnTarget = targeted;
		if(focus != null)
			phase.focusObj = new List<GameObject>(focus);
		phase.pivot = pivot;
		
		phase.text = txt;
		phase.textOffset = txtOffset;
		
		return phase;
	}
	
	void PhaseEnter(Phase p)
	{
		Debugger.Assert(p != null, "TutorialOverlayHandler.PhaseEnter : phase is null");
		
		contents.FadeInRecursively(FADESEC);
		
		// Input handlers act on this phase from now on.
		current = p;
		// Dims the screen to 0.65 opacity behind the highlights.
		curtain.FadeIn(FADESEC, 0.65f);
		msg.text = p.text;
		msg.Commit();
		// board here is the text panel: it takes the phase's y offset, with x forced to 0 and z to
		// -1.
		board.localPosition = p.textOffset;
		board.SetLocalPositionX(0f);
		board.SetLocalPositionZ(-1f);
		board.gameObject.SetActive(true);
		msg.gameObject.FadeIn(FADESEC, 1f);
		
		// Slides the panel in from y = 20 when it ends above 0, otherwise from y = -20, so it
		// arrives from the side it sits on.
		if(board.localPosition.y > 0f)
		{
			HOTween.From(board, FADESEC, new TweenParms().Prop("localPosition", new Vector3(0f, 20f, -1f)).Ease(EaseType.EaseOutElastic, 0.8f, FADESEC));
		}
		else
		{
			HOTween.From(board, FADESEC, new TweenParms().Prop("localPosition", new Vector3(0f, -20f, -1f)).Ease(EaseType.EaseOutElastic, 0.8f, FADESEC));
		}

		p.masks = new List<tk2dUIMask>();
		
		if(p.blks != null) // block focused
		{
			// The outline follows the game board's origin; cells are turned into Board objects
			// through gameManager's indexer.
			bound.transform.localPosition = gameManager.bound.transform.localPosition;
			bound.transform.SetLocalPositionZ(0f);
			
			var blks = p.blks.ConvertAll<Board>(g => gameManager[g.X, g.Y]).ToArray();
			
			// Cell size in world units; also the distance the hand slides in directions 1 to 4.
			bound.blockScale = gameManager.Size;
			bound.SetBlockPositions(p.blks.ToArray());
			bound.AnimateTex();
			bound.gameObject.FadeIn(FADESEC);
			// Stretches the outline 1.2 times in height and lowers it 0.75, to match the taller
			// tutorial_13 masks.
			if(currentCond.id == "tutorial_13")
			{
				bound.transform.localScale = new Vector3(1f, 1.2f, 1f);
				var pos = bound.transform.localPosition;
				pos.y -= 0.75f;
				bound.transform.localPosition = pos;
			}
			else
				bound.transform.localScale = Vector3.one;

			// Mask i corresponds to blks[i], which keeps pivot and movableBlks indices valid for
			// both lists.
			for(int i = 0; i < blks.Length; i++)
				p.masks.Add(MakeMaskFor(blks[i], p.movableBlks==null ? true : (Array.IndexOf(p.movableBlks, i) != -1)));
			
			// The hand is shown only in touch phases with a direction, starting on the pivot mask,
			// so pivot must be a valid index into blks.
			if(p.isTouchOnTarget && p.dir != 0)
			{
				hand.transform.position = p.masks[p.pivot].transform.position;
				hand.transform.SetLocalPositionZ(-1f);
				hand.gameObject.FadeIn(FADESEC);
				
				// Loops(-1) repeats forever; PhaseExit kills it.
				seq = new Sequence(new SequenceParms().Loops(-1));
				const float SEC = 1f;
				switch(p.dir)
				{
				case 1:
					// Each direction slides one cell over 1 s; dir 2 moves right by
					// gameManager.Size.
					seq.Append(hand.gameObject.SlideY(gameManager.Size, SEC, EaseType.EaseOutQuad, 1.7f));
					break;
				case 2:
					seq.Append(hand.gameObject.SlideX(gameManager.Size, SEC, EaseType.EaseOutQuad, 1.7f));
					break;
				case 3:
					seq.Append(hand.gameObject.SlideY(-gameManager.Size, SEC, EaseType.EaseOutQuad, 1.7f));
					break;
				case 4:
					seq.Append(hand.gameObject.SlideX(-gameManager.Size, SEC, EaseType.EaseOutQuad, 1.7f));
					break;
				case 5:
					// Tap gesture: moves 0.2 down-right and back, half a second each, ending where
					// it started.
					const float OFF = 0.2f;
					seq.Append(hand.gameObject.SlideLocal(new Vector3(OFF, -OFF, 0f), SEC*0.5f, EaseType.EaseOutQuad, 1.7f));
					seq.Append(hand.gameObject.SlideLocal(new Vector3(-OFF, OFF, 0f), SEC*0.5f, EaseType.EaseOutQuad, 1.7f));
					break;
				}
				
				if(p.dir != 5)
				{
					// Jumps back in 0 s to the starting position, read here before the sequence
					// plays, then pauses 0.5 s before the next loop.
					seq.Append(hand.gameObject.SlideLocalAbs(hand.transform.localPosition, 0.0f, EaseType.EaseOutQuad, 1.7f));
					seq.AppendInterval(0.5f);
				}
					
				seq.Play();
			}
			
		}
		else if(p.focusObj != null) // general object focused
		{
			// Outline reset to the overlay origin with unit scale and set to z -30.
			bound.transform.localPosition = Vector3.zero;
			bound.transform.localScale = Vector3.one;
			bound.transform.SetLocalPositionZ(-30f);

			// Union of the render bounds of all focus objects.
			var inbound = Scene.GetRenderBound(p.focusObj[0]);
			for(int i = 1; i < p.focusObj.Count; i++)
			{				
				inbound.Encapsulate(Scene.GetRenderBound(p.focusObj[i]));
			}
			
			// Bounds.Expand adds to the total size, so 0.5 leaves a 0.25 margin on each side.
			inbound.Expand(new Vector3(0.5f, 0.5f, 0.5f));
			var cam = Scene.FindCameraForObject(p.focusObj[0]);
			// Converts the center into the local space of the camera that renders the first
			// object, then adds camPos to get this overlay's frame; size is unchanged.
			inbound.center = cam.transform.InverseTransformPoint(inbound.center);
            inbound.center += camPos;
			
			bound.SetRect(new Rect(inbound.min.x, inbound.min.y, inbound.size.x, inbound.size.y));
			bound.AnimateTex();
			
			// A further 0.1 on each axis, 0.05 per side.
			inbound.Expand(new Vector3(0.1f, 0.1f, 0.1f)); // for the mask little bigger than outer bounds
			// One mask covers the whole union, whatever the number of focus objects.
			p.masks.Add(MakeMaskFor(inbound, p.isTouchOnTarget));
			
			if(p.isTouchOnTarget)
			{
				var pos = inbound.center;
				// Halfway between center and bottom edge: center y 2 and min y 1 give 1.5.
				pos.y = (inbound.center.y + inbound.min.y) * 0.5f;
				hand.transform.position = pos;
				hand.transform.SetLocalPositionZ(-35f);
				hand.gameObject.FadeIn(FADESEC);
				
				// Relative yoyo bob of 0.2 in y, forever; PhaseExit stops it with HOTween.Kill on
				// the hand transform.
				HOTween.To(hand.transform, FADESEC, new TweenParms().Prop("localPosition", new Vector3(0, 0.2f, 0), true ).Loops(-1, LoopType.Yoyo ) );
			}
			
			bound.gameObject.FadeIn(FADESEC);

		}
		
		if(p.onEnter != null) p.onEnter();
		
	}
	
	/// <summary>
	/// Undoes PhaseEnter. It also hides the button row, so the next phase needs a new SetButton
	/// call.
	/// </summary>
	void PhaseExit(Phase p)
	{
		Debugger.Assert(p != null, "TutorialOverlayHandler.PhaseExit : phase is null");
		
		curtain.FadeOut(FADESEC);
		buttons.SetActive(false);
		hand.gameObject.FadeOut(FADESEC);
		// Stops the endless bob from object phases; the block-phase hand loop is seq, killed
		// below.
		HOTween.Kill(hand.transform);
		hand.gameObject.SetActive(false);
		msg.gameObject.FadeOut(FADESEC);
		bound.gameObject.FadeOut(FADESEC);
		
		// Destroys every mask PhaseEnter created for this phase.
		foreach(var mask in p.masks)
		{
			Destroy(mask.gameObject);
		}
		p.masks = null;
		p.focusObj = null;
		
		if(seq != null)
		{
			seq.Kill();
			seq = null;
		}
		
		// Input handlers ignore events from here until the next PhaseEnter.
		current = null;
		// Slides the panel out toward y = 20 or -20 on the side it sits, mirroring the entry.
		if(board.localPosition.y > 0f)
		{
			HOTween.To(board, FADESEC, "localPosition", new Vector3(0f, 20f, -1f), false, EaseType.EaseInCubic, 0f);
		}
		else
		{
			HOTween.To(board, FADESEC, "localPosition", new Vector3(0f, -20f, -1f), false, EaseType.EaseInCubic, 0f);
		}
        BMSoundHelper.Play("popup");
	}
	
	/// <summary>
	/// Runs one phase. PhaseEnter sets current to p, so polling current.done waits on p. After the
	/// exit it waits FADESEC for the fades, then for a stable board, so a move that ended the phase
	/// settles before the next one.
	/// </summary>
	IEnumerator CoProcessPhase(Phase p)
	{
		PhaseEnter(p);
		
		while(!current.done)
		{
			yield return null;
		}

		PhaseExit(p);
		yield return new WaitForSeconds(FADESEC);

		yield return StartCoroutine(WaitForStable());
	}
	
	/// <summary>
	/// Click handler of every mask. In touch-off phases any mask click ends the phase. In object
	/// phases the click is replayed on focusObj[pivot]'s tk2dUIItem, if it has one, so the real
	/// button acts, and the phase ends. Block phases end here only with one cell; touch phases with
	/// more cells wait for OnPlayerMove.
	/// </summary>
	void OnClickTarget(tk2dUIItem _item)
	{
		if(current == null) return;
		
		if(!current.isTouchOnTarget)
		{
			current.done = true;
			return;
		}

		if(current.focusObj != null)
		{
			var item = current.focusObj[current.pivot].GetComponent<tk2dUIItem>();
			if(item != null)
			{
				item.SimulateClick();
			}
		
			current.done = true;
		}
		
		if(current.blks != null && current.blks.Count == 1)
		{
			current.done = true;
		}
	}
	
	/// <summary>
	/// Ends only touch-off phases; touch phases ignore it.
	/// </summary>
	void OnClickAny()
	{
		if(current == null) return;
		
		if(!current.isTouchOnTarget)
		{
			current.done = true;
			return;
		}
	}
	
	/// <summary>
	/// Plays the click sound and closes the overlay through Deactivate. Skipping during
	/// tutorial_6's first phase grants four hammers and sets the flag; a skip after the reward
	/// popup is queued grants nothing, because the flag is already set.
	/// </summary>
	void OnClickSkip()
	{
        BMSoundHelper.Play("button_click");
		
		// 4 free hammer for experienced player
		// only hammer reward tutorial block this, so it never duplicated
		if(currentCond.id == "tutorial_6" && !DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked)
		{
			Wallet.Gain("hammer", 4, "tutorial");
			Wallet.Save();
			DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked = true;
			DataContainer<Data.Root>.Data.gameData.SaveContext();
			
			Scene.SendMessage<PlayOverlayHandler>("ArrangeItemButtons");
		}
		
		
		Deactivate();
	}
	
	/// <summary>
	/// Marks the board unstable on every move, even with no phase shown; in a touch phase the move
	/// itself completes the phase.
	/// </summary>
	void OnPlayerMove()
	{
		isStable = false;
		
		if(current == null) return;
		
		if(current.isTouchOnTarget)
		{
			current.done = true;
			return;
		}
	}
	
	void OnBoardStable()
	{
		isStable = true;
	}
	
	/// <summary>
	/// World y of the bottom screen edge plus the banner height and an extra millimetre offset,
	/// both turned into world length for the camera that renders go. When no such camera exists it
	/// asserts a main camera exists and returns 0.
	/// </summary>
	float GetBannerPositionYInWorld(GameObject go, float _offsetMilli)
	{
		Debugger.Assert(go != null, "TutorialOverlayHandler.GetBannerPositioinYInWorld : go is null");
		var c = Scene.FindCameraForObject(go);
		if(c == null)
		{
			Debug.Log("camera not found. use mainCamera");
			c = Camera.main;
			Debugger.Assert(c != null, "mainCamera is null");
			return 0;
		}
		
		float offset = BMTool.ConvertMillimeterToWorldLength(c, _offsetMilli);
		float height = AdManagerV3.GetBannerHeightInPixel();
		float bottomBar = BMTool.ConvertPixelToWorldLength(c, height) + offset;
		
		// ScreenToWorldPoint of (0,0,0) is the bottom-left corner; with the bottom at -8 and a
		// banner 1 unit high, the result is -7.
		return c.ScreenToWorldPoint(new Vector3(0,0,0)).y + bottomBar;
	}
	/// <summary>
	/// Starts from a zero-size box at the object's position and grows it over the renderer's bounds
	/// (its own, else the first in its children), so the result always contains that position even
	/// if the renderer is offset.
	/// </summary>
	Bounds GetActivedRenderBound(GameObject go)
	{
		Debugger.Assert(go != null, "TutorialOverlayHandler.GetActivedRenderBound : go is null");
		var bound = new Bounds(go.transform.position, Vector3.zero);
		var r = go.GetComponent<Renderer>();
		if(r == null)
			r = go.GetComponentInChildren<Renderer>();
		bound.Encapsulate(r.bounds);
		return bound;
	}
	
	
	/// <summary>
	/// Non-null only between OnEnterUIOveray and OnLeaveUIOveray; Deactivate checks it.
	/// </summary>
	static TutorialOverlayHandler instance;
}

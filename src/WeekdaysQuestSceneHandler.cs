/*
 * Shows the weekday quest map: level markers along a spline, a character standing on or walking
 * between them, and a countdown to the quest's end. On entry it loads each level's state from
 * QuestHelper and picks the current marker. It then places the character directly for "NONE", or
 * walks it from the last tapped marker to the current one; "READY" also reopens the ready popup
 * afterwards. isMove blocks level taps during the walk. seq holds the character's single looping
 * bounce, and each new animation kills it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;

using PriveLio.Diagnostics;

public class WeekdaysQuestSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	//--------------------------------------------------------------------------
	// @Public member varialbes.
	//--------------------------------------------------------------------------
	#region Public member variables

	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;

	public GameObject ME;
	public BezierSpline path;
	public QuestLevelItem[] questLevelItems;
	public GameObject contents;
	public tk2dSprite tree;
	public tk2dTextMesh timer;
	#endregion

	//--------------------------------------------------------------------------
	// @Private member variables.
	//--------------------------------------------------------------------------
	#region Private member variables
	
	private Dictionary<Data.Level, int> weekdaysLevels;
	/// <summary>
	/// currentLevel is the marker whose saved state is 1, and lastLevel is the last tapped marker,
	/// where the walk starts.
	/// </summary>
	private QuestLevelItem currentLevel;
	private QuestLevelItem lastLevel;
	private Sequence seq;
	private bool isMove = false;
	#endregion

	private static System.Action<object> api;

	//--------------------------------------------------------------------------
	// @MonoBehaviour standard messages.
	//--------------------------------------------------------------------------
	#region MonoBehaviour standard messages

	/// <summary>
	/// Do the data exchange
	/// </summary>
	public void DoDataExchange()
	{ }
	#endregion

	//--------------------------------------------------------------------------
	// @IHandlerBase members.
	//--------------------------------------------------------------------------
	#region IHandlerBase members

	public void OnEnterScene(object param)
	{
		// Cleared here in case a walk coroutine was cut off when the scene was left.
		isMove = false;

		weekdaysLevels = QuestHelper.GetWeekdaysLevels();
		Debugger.Assert((weekdaysLevels.Count > 0), "WeekdaysQuestSceneHandler : weekdaysLevels is null");

		SetUI();
		SetLevel();

		// The scene param must be a string move type such as "NONE", "MOVE" or "READY".
		string moveType = (string)param;
		MoveCharacter(moveType);

		// Unity only stops coroutines by name if they were started by name; stopping first keeps
		// re-entry from running two timers.
		StopCoroutine("CoWeekdaysQuestTimer");
		StartCoroutine("CoWeekdaysQuestTimer");
	}

	public void OnLeaveScene()
	{
		isMove = false;

		if (seq != null)
		{
			seq.Kill();
		}

		StopCoroutine("CoWeekdaysQuestTimer");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Dictionary<string, object> value = new Dictionary<string, object>();
		value.Add("moveType", "NONE");
		Scene.ChangeTo("WorldScene", value);
	}
	#endregion
	
	#region Private functions

	private void SetUI()
	{
		// The aspect is width divided by height, so wider screens get the first layout.
		if (cam.aspect > 0.7f)
		{
			contents.transform.localPosition = new Vector3(0, -0.5f, -1);
			tree.scale = new Vector3(1.85f, 1.85f, 1);
			tree.transform.localPosition = new Vector3(1.0f, -1.4f, 1);
		}
		else
		{
			contents.transform.localPosition = new Vector3(0, -1.1f, -1);
			tree.scale = new Vector3(1.67f, 1.67f, 1);
			tree.transform.localPosition = new Vector3(0.9f, -1.23f, 1);
		}
	}

	private void SetLevel()
	{
		int num = 0;
		// Keys are copied first because assigning a value inside a foreach over Keys would
		// invalidate the dictionary enumerator. List index and questLevelItems index must line up.
		List<Data.Level> levels = new List<Data.Level>(weekdaysLevels.Keys);
		foreach (Data.Level lv in levels)
		{
			// A state of 0 on the first level means the quest has not begun, so it is saved as
			// current (1). With states {2,2,1,0,0} currentLevel becomes questLevelItems[2]; if no
			// state is 1, the previous value stays.
			if (num == 0 && weekdaysLevels[lv] == 0)
			{
				QuestHelper.SaveWeekdaysQuestLevelInfo(0, 1);
				weekdaysLevels[lv] = 1;
			}

			if (weekdaysLevels[lv] == 1)
			{
				currentLevel = questLevelItems[num];
			}

			num++;
		}
	}

	private void UpdateLevel()
	{
		int num = 0;
		List<Data.Level> levels = new List<Data.Level>(weekdaysLevels.Keys);
		foreach (Data.Level lv in levels)
		{
			// Each marker receives its level, index and saved state so it can draw itself.
			questLevelItems[num].UpdateItem(lv, num, weekdaysLevels[lv]);
			num++;
		}
	}

	public void OnClickLevel(QuestLevelItem questLevel)
	{
		// Taps during the walk are ignored so the ready popup cannot open mid-animation.
		if (isMove == true)
		{
			return;
		}

		Debugger.Assert(questLevel != null, "WorldSceneHandler.ShowReadyPopup : questLevel is null");

		lastLevel = questLevel;
		Scene.QueuePopup("WeekdaysQuestReadyPopup", questLevel, delegate(object result)
		{
			READY_RESULT resultType = (READY_RESULT)(int)result;
			if (resultType == READY_RESULT.PLAY)
			{
				// The tapped marker becomes the play scene's parameter, which that scene asserts
				// is a QuestLevelItem.
				Scene.ChangeTo("WeekdaysQuestPlayScene", questLevel);
			}
		});
	}

	private void MoveCharacter(string moveType)
	{
		if (moveType == "NONE")
		{
			// With "NONE" the markers refresh at once; other move types refresh them at the end of
			// CoNextLevel.
			UpdateLevel();
		}

		if (weekdaysLevels[questLevelItems[4].level] == 2)	//최종미션까지 완료했을 경우
		{
			// The -0.2 y offset, used everywhere the character is placed, stands it just below a
			// marker.
			ME.transform.position = questLevelItems[4].transform.position + new Vector3(0, -0.2f, 0);
			CharacterBounce();

			Dictionary<string, object> value = new Dictionary<string, object>();
			value.Add("type", WEEKDAYSQUESTPOPUP_TYPE.COMPLETE);
			Scene.ShowPopup("WeekdaysQuestPopup", value, delegate(object result)
				{
					Dictionary<string, object> value2 = new Dictionary<string, object>();
					value2.Add("moveType", "NONE");
					Scene.ChangeTo("WorldScene", value2);
				});
		}
		else if (moveType == "NONE")
		{
			ME.transform.position = currentLevel.transform.position + new Vector3(0, -0.2f, 0);
			CharacterBounce();
		}
		else
		{
			StartCoroutine(CoNextLevel(lastLevel, currentLevel, moveType));
		}
	}

	/// <summary>
	/// Walks the character one marker at a time along the spline. Marker n sits at distance n ×
	/// 0.25, so going from 1 to 2 sweeps tVal from 0.25 to 0.5 over 0.5 s. The last frame can
	/// overshoot slightly, and the final placement corrects it. The delays then play a particle,
	/// refresh the target marker, unlock taps, optionally reopen the ready popup, and finally
	/// restart the bounce.
	/// </summary>
	private IEnumerator CoNextLevel(QuestLevelItem fromLevel, QuestLevelItem toLevel, string moveType)
	{
		isMove = true;
		Debugger.Assert(fromLevel != null);
		Debugger.Assert(toLevel != null);
		if (seq != null)
		{
			seq.Kill();
		}
		ME.transform.position = fromLevel.transform.position + new Vector3(0, -0.2f, 0);

		bool isUp = true;
		// Walking downwards happens when the last tapped marker is above the current one, for
		// example after a failed level moved the current marker back.
		if (fromLevel.num > toLevel.num)
		{
			isUp = false;
		}

		while (fromLevel != toLevel)
		{
			QuestLevelItem tmpLevel;
			if (isUp)
			{
				tmpLevel = questLevelItems[fromLevel.num + 1];
			}
			else
			{
				tmpLevel = questLevelItems[fromLevel.num - 1];
			}

			float dur = 0.5f;
			float time = 0;
			float tVal = 0;
			float stepSize = 0.25f;
			float tDelta = tmpLevel.num * stepSize - fromLevel.num * stepSize;
			while (time < dur)
			{
				time += Time.deltaTime;
				tVal = fromLevel.num * stepSize + tDelta * time / dur;

				Vector3 pos = path.GetPointByDistance(tVal);
				ME.transform.position = pos;

				yield return null;
			}

			fromLevel = tmpLevel;
		}

		ME.transform.position = toLevel.transform.position + new Vector3(0, -0.2f, 0);
		UpdateLevel();

		yield return new WaitForSeconds(0.5f);
		ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial_02");
		pp.transform.position = toLevel.transform.position;
		pp.Play();
		BMSoundHelper.Play("change_block");

		yield return new WaitForSeconds(0.5f);
		// MoveCharacter passes currentLevel as toLevel, so this refreshes the target marker with
		// its own saved state after the particle.
		toLevel.UpdateItem(currentLevel.level, currentLevel.num, weekdaysLevels[currentLevel.level]);

		yield return new WaitForSeconds(0.5f);
		isMove = false;

		if (moveType.Equals("READY"))
		{
			// In "READY" mode the ready popup opens as soon as isMove is cleared, so the tap guard
			// does not block it.
			OnClickLevel(currentLevel);
		}

		yield return new WaitForSeconds(1.0f);
		CharacterBounce();
	}

	private void CharacterBounce()
	{
		if (seq != null)
		{
			seq.Kill();
		}

		Vector3 originPos = ME.transform.localPosition;
		// Loops(-1) repeats forever, so each bounce cycle runs 1.1 s: a 0.25 dip over 0.3 s after
		// a 0.2 s wait, then 0.6 s back up.
		seq = new Sequence(new SequenceParms().Loops(-1));
		seq.Insert(0.2f, HOTween.To(ME.transform, 0.3f, new TweenParms().Prop("localPosition", ME.transform.localPosition + new Vector3(0, -0.25f, 0)).Ease(EaseType.Linear)));
		seq.Append(HOTween.To(ME.transform, 0.6f, new TweenParms().Prop("localPosition", originPos).Ease(EaseType.Linear)));
		seq.Play();
	}

	private IEnumerator CoWeekdaysQuestTimer()
	{
		System.DateTime endDate = QuestHelper.GetWeekdaysEndDate();
		System.TimeSpan remain = endDate - System.DateTime.Now;

		// The loop runs while any remaining component is positive; days fold into hours, so 1 day
		// 3 h 5 min shows "27:05:..". After the loop the display is pinned to zeros.
		while (remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 || remain.Days > 0)
		{
			remain = endDate - System.DateTime.Now;
			int hours = 24 * remain.Days + remain.Hours;
			timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, remain.Minutes, remain.Seconds);
			timer.Commit();
			yield return new WaitForSeconds(1);
		}

		timer.text = string.Format("00:00:00");
		timer.Commit();
	}
	#endregion
}

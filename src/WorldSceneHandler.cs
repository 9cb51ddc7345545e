/*
 * Drives the world map scene: it builds pooled level markers for the themes near the visible
 * scroll position, places and animates the player marker ME between levels, and queues the reward,
 * quest, daily calendar and level-ready popups. OnEnterScene reads a move type and an optional
 * level from its parameter, builds the per-theme ThemeItem wrappers on first entry, then starts
 * CoUpdateThemeItems, which rebuilds the window of themes around viewThemeIndex and calls
 * MoveCharacter. A READY or MOVE entry runs CoRewardJewelBox and then CoNextLevel, which open an
 * earned jewel box and walk ME from the previous level to the new one; other entries place ME
 * directly. CoScrollManager polls the scroll every second to shift the built window and toggle the
 * overlay's ME button, and the two quest timers restart themselves whenever a quest visibility
 * state flips. The static isMove flag, shared by these coroutines, blocks level clicks while ME is
 * moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Data;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class WorldSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    #region Serialize Fields

    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    [SerializeField] private WorldMapTheme[] themeObjs;
    [SerializeField] private GameObject commingsoon;

    /// <summary>
    /// Indexes of the themes whose level items are currently built. CoUpdateThemeItems keeps this
    /// to the window of viewThemeIndex and its neighbours, and for one extra frame it also keeps
    /// the previously viewed theme.
    /// </summary>
    private List<int> viewThemeIndexs = new List<int>();

    #endregion

    #region Private Variables

    /// <summary>
    /// Set while ME walks or a jewel box opens (CoRewardJewelBox, CoNextLevel), and cleared at the
    /// end of CoNextLevel or on leaving the scene. While it is true, OnClickLevel ignores clicks.
    /// Being static, it is shared by every instance.
    /// </summary>
    public static bool isMove;

    /// <summary>
    /// Highest GlobalIndex shown on the map. ThemeItem.Update stops building items past it,
    /// SetCurrentTheme and SetCurrentLevel never pick beyond it, and SetScroll ends the scroll
    /// content and places the coming-soon object at its position.
    /// </summary>
    public static int lastLevel = 875;

    /// <summary>
    /// The player marker that is moved between level items and bounced by CharacterBounce.
    /// </summary>
    public GameObject ME;

    /// <summary>
    /// Level the marker stands on. It is set from the entry parameter, by SetCurrentLevel, or by a
    /// click in OnClickLevel.
    /// </summary>
    private Level currentLevel = null;
    /// <summary>
    /// Looping bounce sequence. It is killed before each new bounce, at the start of CoNextLevel
    /// and on leaving the scene, so only one sequence drives ME.
    /// </summary>
    private Sequence seq;

    private float contentLength;
    /// <summary>
    /// Index of the theme the scroll currently shows, which is the centre of the window of built
    /// themes.
    /// </summary>
    private int viewThemeIndex;

    public tk2dUIScrollableArea scroll;

    /// <summary>
    /// ThemeItem wrappers keyed by Theme.Index. MakeThemeItems builds them once on the first scene
    /// entry, and later entries reuse them.
    /// </summary>
    private Dictionary<int, ThemeItem> themeItems;

    /// <summary>
    /// Binds one Theme's data to its WorldMapTheme scene object and owns the pooled LevelItems laid
    /// out on it. It also keeps two lookups: from each built level to its item (used for episode
    /// gates) and from each episode to its last-level item (used for jewel boxes).
    /// </summary>
    private class ThemeItem
    {
        public Theme theme;
        public WorldMapTheme root;
        public BezierSpline path;
        public List<LevelItem> levelItems = new List<LevelItem>();

        public Dictionary<Level, LevelItem> episodeGateDic = new Dictionary<Level, LevelItem>();
        public Dictionary<Episode, LevelItem> jewelBoxDic = new Dictionary<Episode, LevelItem>();

        /// <summary>
        /// Called once per theme from MakeThemeItems. Besides binding the objects, it unlocks and
        /// saves every episode whose star requirement the player's total already meets. It also
        /// opens the next theme when this theme's final level is cleared and the next theme's first
        /// episode requirement is met.
        /// </summary>
        public void Setup(WorldMapTheme themeRoot, Theme theme)
        {
            Debugger.Assert(theme != null);
            Debugger.Assert(themeRoot != null);

            this.theme = theme;
            root = themeRoot;
            path = themeRoot.path;

            root.Init();

            Debugger.Assert(path != null);
            Debugger.Assert(root.levelPositions.Length > 0);

            int cnt = theme.episodes.Length;

            for(int i = 0; i < cnt; ++i)
            {
                for (int j = 0; j < theme.episodes[i].levels.Count; ++j)
                {
                    // The j == 0 check makes this run once per episode that has any levels.
                    // Example: an episode needing 30 stars, with 32 collected, is marked opened
                    // and saved; with 29 collected it is left as it is, and an already opened
                    // episode is never closed here.
                    if (j == 0 && theme.episodes[i].requireStarCount <= DataContainer<Root>.Data.TotalStarCount)
                    {
                        theme.episodes[i].record.IsOpened = true;
                        theme.episodes[i].SaveContext();
                    }
                }
            }

            // All four conditions are required: a next theme exists, it is still closed, the last
            // level of this theme's last episode is cleared, and the stars meet the next theme's
            // first episode requirement. The unlock is then saved and reported to achievements.
            if (theme.Next != null && theme.Next.record.IsOpened == false && theme.episodes[cnt - 1].levels[theme.episodes[cnt - 1].levels.Count - 1].record.Cleared && theme.Next.episodes[0].requireStarCount <= DataContainer<Root>.Data.TotalStarCount)
            {
                theme.Next.record.IsOpened = true;
                theme.Next.SaveContext();
				AchievementReporter.ReportProgressUnlockTheme(false, theme.Next.id);
			}
        }

        /// <summary>
        /// Rebuilds this theme's LevelItems from the pool, returning the old ones first so repeated
        /// calls don't stack items. Items are placed at root.levelPositions by running index and
        /// get an evenly spaced path parameter. Building stops at the first level whose GlobalIndex
        /// exceeds lastLevel, so a partly released theme has fewer items than levels.
        /// </summary>
        public void Update()
        {
            Abandon();

            // len levelItem List up.
            int len = theme.levels.Length;
            // Spaces the items evenly along the spline from 0 to 1 across all levels of the theme.
            // Example: 16 levels give a step of 1/15, so the fourth item (gIdx 3) gets 0.2 and the
            // last item gets 1.
            float splinePos = 1f / (len - 1); // path T value

            int gIdx = 0;       // levelItem List index
            int episodeLen = theme.episodes.Length;

            // The lookups are rebuilt together with the items, so they never point at abandoned
            // pooled objects.
            jewelBoxDic.Clear();
            episodeGateDic.Clear();

            bool isOverLastlevel = false;

            for (int i = 0; i < episodeLen; i++)
            {
                for (int j = 0; j < theme.episodes[i].levels.Count; j++)
                {
                    if(theme.episodes[i].levels[j].GlobalIndex > WorldSceneHandler.lastLevel)
                    {
                        isOverLastlevel = true;
                        // This leaves the inner loop only; the check after that loop leaves the
                        // episode loop too.
                        break;
                    }

                    LevelItem l = BMPool.GetItem<LevelItem>("Level", root.transform);
                    l.splinePos = gIdx * splinePos;
                    l.transform.localPosition = root.levelPositions[gIdx];

                    // Every built level is added here, keyed by its Level, although gates are set
                    // only on the first level of each episode. UpdateEpisodeSign relies on finding
                    // that key.
                    episodeGateDic.Add(theme.episodes[i].levels[j], l);
                    l.UpdateItem(theme, theme.episodes[i].levels[j]);

                    // The first level of an episode carries the gate, and shows the sign only
                    // while that level is not yet opened.
                    if (j == 0)
                    {
                        l.SetEpisodeGate(theme.episodes[i]);    // gate, block 처리
                        l.sign.gameObject.SetActive(!theme.episodes[i].levels[j].Opened);
                    }
                    else
                    {
                        l.sign.gameObject.SetActive(false);
                    }

                    // Only the last level of each episode shows a jewel box and is recorded in
                    // jewelBoxDic. A one-level episode gets both the gate and the box on the same
                    // item.
                    if (j == theme.episodes[i].levels.Count - 1)
                    {
                        l.SetJewelBox(theme.episodes[i]);
                        jewelBoxDic.Add(theme.episodes[i], l);
                    }
                    else
                    {
                        l.DeactiveJewelBox();
                    }

                    // Position in levelItems is the running index within the theme. CoGetReward,
                    // CoAnimationStar and CoNextLevel look items up by Level.Index at this
                    // position.
                    levelItems.Add(l);
                    gIdx++;
                }
                if (isOverLastlevel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes the jewel box state of each episode's last-level item, for example after a
        /// reward has been taken.
        /// </summary>
        public void SetJewelBox()
        {
            foreach (var episode in jewelBoxDic.Keys)
            {
                jewelBoxDic[episode].SetJewelBox(episode);
            }
        }

        /// <summary>
        /// Looks up the item of an episode's first level. That level must have been built by
        /// Update, or the dictionary lookup throws.
        /// </summary>
        public void UpdateEpisodeSign(Episode episode, Level currentLevel)
        {
            LevelItem l = episodeGateDic[currentLevel];
            l.SetEpisodeSign(episode);
        }

        /// <summary>
        /// Returns every pooled LevelItem to BMPool and empties the list. The lookup dictionaries
        /// are left as they are until the next Update clears them.
        /// </summary>
        public void Abandon()
        {
            int cnt = levelItems.Count;

            for (int i = 0; i < cnt; i++)
            {
                BMPool.Abandon(levelItems[i].gameObject);
            }
            levelItems.Clear();
        }
    }

    #endregion

    #region IHanderBase

    public void DoDataExchange()
    {
    }

    /// <summary>
    /// Entry point from the scene system. The parameter is expected to be a Dictionary&lt;string,
    /// object&gt; with an optional "moveType" (string) and an optional "currentLevel" (Level).
    /// Anything else logs an error and proceeds with "NONE" and no level, so MoveCharacter then
    /// picks the furthest opened level.
    /// </summary>
    public void OnEnterScene(object param)
    {
        QuestHelper.Init();
		QuestHelper.WeekdaysInit();

		Scene.ShowOverlay("WorldOverlay", null);

        string moveType = "NONE";
        currentLevel = null;

        if (param.GetType() == typeof(Dictionary<string, object>))
        {
            Dictionary<string, object> parm = (Dictionary<string, object>)param;

            if (parm.ContainsKey("moveType"))
            {
                moveType = (string)parm["moveType"];
            }

            if (parm.ContainsKey("currentLevel"))
            {
                currentLevel = (Level)parm["currentLevel"];
            }
        }
        else
        {
            Debug.LogError("TYPE ERROR");
        }

        // The current theme is chosen, and the view centred on it, only when no theme is selected
        // yet. Otherwise the previous selection and view index stay.
        if(DataContainer<Root>.Data.currentTheme == null)
        {
            SetCurrentTheme();
            viewThemeIndex = DataContainer<Root>.Data.currentTheme.Index;
        }

        // First entry: build all wrappers, size the scroll from lastLevel's position (SetScroll
        // needs themeItems), then build the window around viewThemeIndex and move the character.
        if(themeItems == null)
        {
            MakeThemeItems();
            SetScroll();
            StartCoroutine(CoUpdateThemeItems(-1, true, moveType, false));    
        }
        else
        {
            // Returning entry: the wrappers already exist, so find which theme the current scroll
            // offset shows and rebuild the window around it. If no theme matches, only the
            // character is moved.
            int prevViewThemeIndex = viewThemeIndex;
            bool isUpdateThemeItems = false;

            float scrollY = scroll.contentContainer.transform.localPosition.y;

            for (int i = 0, cnt = themeObjs.Length; i < cnt; ++i)
            {
                if (themeObjs[i].IsViewTheme(scrollY))
                {
                    viewThemeIndex = i;
                    isUpdateThemeItems = true;
                    break;
                }
            }

            if (isUpdateThemeItems)
            {
                StartCoroutine(CoUpdateThemeItems(prevViewThemeIndex, true, moveType, false));
            }
            else
            {               
                MoveCharacter(moveType);
            }
        }

        // Started by name so that OnLeaveScene and GoToLastLevel can stop it with
        // StopCoroutine(string).
        StartCoroutine("CoScrollManager");

        // The calendar popup is queued behind any popups already queued. When it closes, the
        // overlay is told to refresh its reward time.
        if (IsDailyRewardChance())
        {
            Scene.QueuePopup("CalendarPopup", null, delegate(object close)
                                                    {
                                                        Scene.SendMessage<WorldOverlayHandler>("SetRewardTime", null, SendMessageOptions.RequireReceiver);
                                                    }
                            );
        }

        StartCoroutine("CoWeekendQuestTimer");
		StartCoroutine("CoWeekdaysQuestTimer");
    }

    /// <summary>
    /// Content length is the y of lastLevel's marker plus 11 units, and the coming-soon object sits
    /// 4 units above that marker. This needs themeItems to exist.
    /// </summary>
    private void SetScroll()
    {
        float y = GetLevelPositionY(lastLevel);

        scroll.ContentLength = y + 11f;
        commingsoon.transform.localPosition = new Vector3(0, y + 4f, -13f);
    }

    /// <summary>
    /// Adds up each theme's level count until the running range contains lastLevel, then returns
    /// the theme root's y plus that level's local y. Example: with themes of 20 and 30 levels and
    /// lastLevel 25, it stops at the second theme (20 &lt; 25 &lt;= 50) and uses levelPositions[25
    /// - 20 - 1], that theme's fifth slot. Returns -1 when lastLevel lies beyond all themes.
    /// </summary>
    private float GetLevelPositionY(int levelIndex)
    {
        var cnt = 0;
        var prevCnt = 0;

        for (int i = 0, cnt_theme = DataContainer<Root>.Data.themes.Length; i < cnt_theme; i++)
        {
            prevCnt = cnt; 
            cnt += Convert.ToInt32(DataContainer<Root>.Data.themes[i].levels.Length);
            if (prevCnt < lastLevel && lastLevel <= cnt)
            {
                return themeItems[i].root.transform.localPosition.y + themeItems[i].root.levelPositions[lastLevel - prevCnt - 1].y;
            }

        }
        return -1;
    }

    /// <summary>
    /// Does nothing until 23 levels are cleared. It records the opposite of the current weekend
    /// quest visibility and polls once a second until the visibility changes. It then reinitialises
    /// the quests, updates the overlay, restarts itself to wait for the next change, and shows any
    /// quest popup.
    /// </summary>
    private IEnumerator CoWeekendQuestTimer()
    {
        if (DataContainer<Data.Root>.Data.TotalClearedLevelCount < 23)
        {
            yield break;
        }

        bool isShowWeekendQuest = !QuestHelper.IsShowWeekendQuest();

        while(isShowWeekendQuest != QuestHelper.IsShowWeekendQuest())
        {
            yield return new WaitForSeconds(1);
        }

        QuestHelper.Init();
        Scene.SendMessage<WorldOverlayHandler>("SetWeekendQuest", null, SendMessageOptions.RequireReceiver);

        // Restaring...
        StartCoroutine("CoWeekendQuestTimer");

        ShowQuestPopup();
    }

    /// <summary>
    /// Same pattern as the weekend timer, for weekday quests, and gated on 50 cleared levels.
    /// </summary>
    private IEnumerator CoWeekdaysQuestTimer()
    {
        if (DataContainer<Root>.Data.TotalClearedLevelCount < 50)
        {
            yield break;
        }

        bool isShowWeekdaysQuest = !QuestHelper.IsShowWeekdaysQuest();

        while (isShowWeekdaysQuest != QuestHelper.IsShowWeekdaysQuest())
        {
            yield return new WaitForSeconds(1);
        }

        QuestHelper.WeekdaysInit();
        Scene.SendMessage<WorldOverlayHandler>("SetWeekdaysQuest", null, SendMessageOptions.RequireReceiver);

        // Restaring...
        StartCoroutine("CoWeekdaysQuestTimer");

        ShowQuestPopup();
    }

    /// <summary>
    /// Stops scroll polling while the view jumps, then picks the furthest opened theme and level.
    /// It rebuilds the window around that theme, scrolls to the character, and resumes polling.
    /// </summary>
    public void GoToLastLevel()
    {
        StopCoroutine("CoScrollManager");

        int prevThemeIndex = viewThemeIndex;

        SetCurrentTheme();
        SetCurrentLevel();

        viewThemeIndex = DataContainer<Root>.Data.currentTheme.Index;
        StartCoroutine(CoUpdateThemeItems(prevThemeIndex, true, "NONE", true));

        StartCoroutine("CoScrollManager");
    }

    /// <summary>
    /// Picks the last opened theme whose preceding themes hold fewer than lastLevel levels in
    /// total. Example: with lastLevel 875, an opened theme preceded by 860 levels qualifies, but
    /// one preceded by 880 levels does not. If no theme qualifies, the existing currentTheme is
    /// kept.
    /// </summary>
    void SetCurrentTheme()
    {
        var themeData = DataContainer<Root>.Data.currentTheme;
        var sum = 0;

        foreach(var theme in DataContainer<Root>.Data.themes)
        {
            if (theme.record.IsOpened && sum < lastLevel)
            {
                themeData = theme;
            }

            sum += theme.levels.Length;
        }

        Debugger.Assert(themeData != null);
        DataContainer<Root>.Data.currentTheme = themeData;
    }

    /// <summary>
    /// Builds one ThemeItem per theme, pairs it with the scene object at themeObjs[t.Index], and
    /// keys it by that index. As a side effect, Setup may open episodes and the next theme.
    /// </summary>
    private void MakeThemeItems()
    {
        themeItems = new Dictionary<int, ThemeItem>();

        for (int i = 0; i < DataContainer<Root>.Data.themes.Length; i++)
        {
            Theme t = DataContainer<Root>.Data.themes[i];

            ThemeItem th = new ThemeItem();
            th.Setup(themeObjs[t.Index], t);

            themeItems.Add(t.Index, th);
        }
    }

    /// <summary>
    /// Keeps only the themes from viewThemeIndex - 1 to viewThemeIndex + 1 built, clamped to the
    /// theme range. Example: with 10 themes, index 0 gives {0, 1} and index 5 gives {4, 5, 6}.
    /// Themes leaving the window are abandoned at once, except the previously viewed one, which is
    /// abandoned after one frame. Missing themes are then built, roots outside the set are
    /// deactivated, and optionally the character is moved and the scroll centred on it.
    /// </summary>
    private IEnumerator CoUpdateThemeItems(int prevViewThemeIndex, bool isMoveCharacter, string moveType, bool isScrollMoveToCharacter)
    {
        List<int> updateThemeIndexs = new List<int>();

        for (int i = Mathf.Max(viewThemeIndex - 1, 0), cnt = Mathf.Min(viewThemeIndex + 1, DataContainer<Root>.Data.themes.Length - 1); i <= cnt; i++)
        {
            updateThemeIndexs.Add(i);
        }

        int currentThemeItemIndex = -1;
        for (int i = 0; i < viewThemeIndexs.Count; ++i)
        {
            if (updateThemeIndexs.Contains(viewThemeIndexs[i]) == false)
            {
                if (viewThemeIndexs[i] == prevViewThemeIndex)
                {
                    currentThemeItemIndex = viewThemeIndexs[i];
                }
                else
                {
                    themeItems[viewThemeIndexs[i]].Abandon();
                    // Removing an entry shifts the later entries down, so i is stepped back to
                    // check the entry that moved into this slot.
                    viewThemeIndexs.Remove(viewThemeIndexs[i]);

                    --i;
                }
            }
        }

        // Lets one frame pass before tearing down the previously viewed theme.
        yield return null;

        if (currentThemeItemIndex > -1)
        {
            themeItems[currentThemeItemIndex].Abandon();
            viewThemeIndexs.Remove(currentThemeItemIndex);
        }

        for (int i = 0, cnt = updateThemeIndexs.Count; i < cnt; ++i)
        {
            if(viewThemeIndexs.Contains(updateThemeIndexs[i]) == false)
            {
                themeItems[updateThemeIndexs[i]].Update();
                viewThemeIndexs.Add(updateThemeIndexs[i]);
            }
        }

        // A theme's root is active only while its items are built; all other roots are
        // deactivated.
        for (int i = 0, cnt = themeItems.Count; i < cnt; ++i)
        {
            themeItems[i].root.gameObject.SetActive(viewThemeIndexs.Contains(i));
        }

        if (isMoveCharacter)
        {
            MoveCharacter(moveType);
        }

        if (isScrollMoveToCharacter)
        {
            // The scroll target is the current theme root's y plus the current level's local y
            // within that theme.
            ScrollMoveToCharacter(themeItems[DataContainer<Root>.Data.currentTheme.Index].root.transform.localPosition.y + themeItems[DataContainer<Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index].y);
        }
    }

    /// <summary>
    /// With moveType "READY" or "MOVE", it animates ME from the previous level to currentLevel
    /// through CoRewardJewelBox. Any other value either plays a pending episode reward or places ME
    /// at the level directly. currentLevel is recomputed as the furthest opened level when it is
    /// missing or when the move type is not "NONE".
    /// </summary>
    private void MoveCharacter(string moveType)
    {
        bool isOpenedLastLevel = true;

        if (currentLevel == null || moveType != "NONE")
        {
            SetCurrentTheme();
            SetCurrentLevel();
        }

        if (moveType.Equals("READY") || moveType.Equals("MOVE"))
        {
            Theme fTheme = null;
            Theme tTheme = null;

            Level fLevel = null;
            Level tLevel = null;

            // First level of a later theme: the walk starts at the last level of the previous
            // theme. Setting isOpenedLastLevel to false makes CoNextLevel use a straight tween
            // instead of this theme's spline.
            if (DataContainer<Root>.Data.currentTheme.Index > 0 && currentLevel.Index == 0)
            {
                // cross the theme
                int tLevelIndex = DataContainer<Root>.Data.themes[DataContainer<Root>.Data.currentTheme.Index - 1].levels.Length - 1;

                fTheme = DataContainer<Root>.Data.themes[DataContainer<Root>.Data.currentTheme.Index - 1];
                tTheme = DataContainer<Root>.Data.currentTheme;
                fLevel = DataContainer<Root>.Data.themes[DataContainer<Root>.Data.currentTheme.Index - 1].levels[tLevelIndex];
                tLevel = currentLevel;

                isOpenedLastLevel = false;
            }
            else
            {
                // Same theme: the walk starts from the level just before currentLevel.
                fTheme = DataContainer<Root>.Data.currentTheme;
                tTheme = fTheme;
                fLevel = DataContainer<Root>.Data.currentTheme.levels[currentLevel.Index - 1];
                tLevel = currentLevel;
            }

            Debugger.Assert(fTheme != null, "MoveCharacter : Null fromTheme");
            Debugger.Assert(tTheme != null, "MoveCharacter : Null toTheme");
            Debugger.Assert(fLevel != null, "MoveCharacter : Null fromLevel");
            Debugger.Assert(tLevel != null, "MoveCharacter : Null toLevel");

            StartCoroutine(CoRewardJewelBox(fTheme, tTheme, fLevel, tLevel, isOpenedLastLevel, moveType));
            // The scroll starts at the from-level so the walk is visible.
            ScrollMoveToCharacter(themeItems[fTheme.Index].root.transform.localPosition.y + themeItems[fTheme.Index].root.levelPositions[fLevel.Index].y);
        }
        else
        {
            // Not moving: if the level just shown ends an episode with an unclaimed reward, the
            // jewel box sequence takes over placement.
            if (CanGetReward())
            {
                StartCoroutine("CoGetReward");
            }
            else
            {
                // ME is first put on the level passed in, and then CoUpdatePlayedTheme starts.
                // That coroutine runs synchronously up to its first yield, so CoAnimationStar
                // captures this currentLevel before SetCurrentLevel below moves it. ME is then
                // placed again on the furthest opened level.
                ME.transform.localPosition = themeItems[DataContainer<Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
                ScrollMoveToCharacter(ME.transform.localPosition.y);

                StartCoroutine(CoUpdatePlayedTheme(DataContainer<Root>.Data.currentTheme.Index));

                SetCurrentTheme();
                SetCurrentLevel();

                ME.transform.localPosition = themeItems[DataContainer<Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];

                CharacterBounce();
                SetJewelBox();

                ShowQuestPopup();
            }
        }
    }

    /// <summary>
    /// True only when currentLevel is the last level of its episode and is cleared, the episode's
    /// reward is not yet gained, and the reward coin is above zero.
    /// </summary>
    private bool CanGetReward()
    {
        var episode = DataContainer<Root>.Data.GetEpisode(DataContainer<Root>.Data.currentTheme, currentLevel);

        int levelIndex = episode.levels.Count - 1;
        if (episode.levels[levelIndex] == currentLevel
                && currentLevel.record.Cleared && episode.record.GainedReward == false
                && episode.rewardCoin > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the box on the current level's item and waits 3.5 s for its animation, then queues
    /// EpisodeClearPopup. When that popup closes, it repeats the placement steps of MoveCharacter's
    /// non-moving branch.
    /// </summary>
    private IEnumerator CoGetReward()
    {
        var episode = DataContainer<Root>.Data.GetEpisode(DataContainer<Root>.Data.currentTheme, currentLevel);
        var theme = themeItems[DataContainer<Root>.Data.currentTheme.Index];
        var item = theme.levelItems[currentLevel.Index];

        item.OpenJewelBox();

        yield return new WaitForSeconds(3.5f);

        Scene.QueuePopup("EpisodeClearPopup", episode, delegate (object obj)
                                                                 {
                                                                    item.SetJewelBox(episode);
                                                                    ME.transform.localPosition = themeItems[DataContainer<Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];
                                                                    ScrollMoveToCharacter(ME.transform.localPosition.y);

                                                                    StartCoroutine(CoUpdatePlayedTheme(DataContainer<Root>.Data.currentTheme.Index));

                                                                    SetCurrentTheme();
                                                                    SetCurrentLevel();

                                                                    ME.transform.localPosition = themeItems[DataContainer<Root>.Data.currentTheme.Index].root.transform.localPosition + themeItems[DataContainer<Root>.Data.currentTheme.Index].root.levelPositions[currentLevel.Index];

                                                                    CharacterBounce();
                                                                    SetJewelBox();
                                                                    ShowQuestPopup();
                                                                 }
                        );
    }

    /// <summary>
    /// Animates the stars of the current level first, then refreshes every built item of the theme
    /// so that levels opened in the meantime change their sprites.
    /// </summary>
    private IEnumerator CoUpdatePlayedTheme(int currentThemeIndex)
    {
        yield return StartCoroutine("CoAnimationStar");

        ThemeItem currentTheme = themeItems[currentThemeIndex];
        Theme data = DataContainer<Root>.Data.themes[currentThemeIndex];
        List<LevelItem> currentLevelItems = currentTheme.levelItems;

        for (int i = 0, cnt = currentLevelItems.Count; i < cnt; ++i)
        {
            // 잠겨 있었던 레벨의 스프라이트 처리를 위한 호출
            currentLevelItems[i].UpdateItem(data, currentLevelItems[i].level);
        }
    }

    /// <summary>
    /// Maps a content-space y to the scroll's normalised value, offset by 7 units. Example: a
    /// content length of 111 and a visible length of 11 give a range of 100, so y 57 becomes 0.5.
    /// The first five levels of the first theme always pin the scroll to the top.
    /// </summary>
    private void ScrollMoveToCharacter(float scrollY)
    {
        if(DataContainer<Root>.Data.currentTheme.Index == 0 && (currentLevel.Index >= 0 && currentLevel.Index < 5))
        {
            scroll.Value = 0;
        }
        else
        {
            scroll.Value = (scrollY - 7) / (scroll.ContentLength - scroll.VisibleAreaLength);
        }
    }

    /// <summary>
    /// Takes the last opened level of the current theme whose GlobalIndex is within lastLevel,
    /// using its Index as the array position. Falls back to index 0 when no level qualifies.
    /// </summary>
    void SetCurrentLevel()
    {
        int openLevel = 0;

        for (int i = 0; i < DataContainer<Root>.Data.currentTheme.levels.Length; i++)
        {
            if (DataContainer<Root>.Data.currentTheme.levels[i].Opened && DataContainer<Root>.Data.currentTheme.levels[i].GlobalIndex <= lastLevel)
            {
                openLevel = DataContainer<Root>.Data.currentTheme.levels[i].Index;
            }
        }

        currentLevel = DataContainer<Root>.Data.currentTheme.levels[openLevel];

        Debugger.Assert(currentLevel != null);
    }

    /// <summary>
    /// Moves from fromLevel to toLevel, first opening fromLevel's jewel box when it ends its
    /// episode with an unclaimed positive coin reward. In that case isMove is set, the box animates
    /// for 3.5 s, and EpisodeClearPopup is queued. CoNextLevel starts only after that popup closes,
    /// and after a HavingFunPopup for themes past the first when the game is not yet rated.
    /// Otherwise CoNextLevel starts immediately.
    /// </summary>
    private IEnumerator CoRewardJewelBox(Theme fromTheme, Theme toTheme, Level fromLevel, Level toLevel, bool useSpline, string moveType)
    {
        Debugger.Assert(fromTheme != null, "WorldSceneHandler.CoRewardJewelBox : fromTheme is null");
        Debugger.Assert(toTheme != null, "WorldSceneHandler.CoRewardJewelBox : toTheme is null");
        Debugger.Assert(fromLevel != null, "WorldSceneHandler.CoRewardJewelBox : fromLevel is null");
        Debugger.Assert(toLevel != null, "WorldSceneHandler.CoRewardJewelBox : toLevel is null");

        Episode fromEpisode = DataContainer<Root>.Data.GetEpisode(fromTheme, fromLevel);

        int levelIndex = fromEpisode.levels.Count - 1;
        if (fromEpisode.levels[levelIndex] == fromLevel)
        {
            if (fromEpisode.record.GainedReward == false && fromLevel.record.Cleared && fromEpisode.rewardCoin > 0)
            {
                isMove = true;

                ThemeItem fTheme = themeItems[fromTheme.Index];
                Debugger.Assert(fTheme.levelItems.Count - 1 >= fromLevel.Index, "fItem is null - themeIndex :" + fromTheme.Index + " levelItems.Count : " + fTheme.levelItems.Count + " fromLevel.Index : " + fromLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());
                LevelItem fItem = fTheme.levelItems[fromLevel.Index];

                fItem.OpenJewelBox();
                yield return new WaitForSeconds(3.5f);

                Scene.QueuePopup("EpisodeClearPopup", fromEpisode, 
                    delegate(object obj)
                    {
                        fItem.SetJewelBox(fromEpisode);

                        if (fromTheme.Index > 0 && Director.ExposuredRate == false && DataContainer<Root>.Data.gameData.record.Rated == false)
                        {
                            // Setting the flag before queuing means the rating popup is not
                            // offered again while the flag stays set.
                            Director.ExposuredRate = true;

                            Scene.QueuePopup("HavingFunPopup", null,
                                delegate (object close)
                                {
                                    StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
                                }
                            );
                        }
                        else
                        {
                            StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
                        }
                    }
                );
            }
            else
            {
                StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
            }
        }
        else
        {
            StartCoroutine(CoNextLevel(fromTheme, toTheme, fromLevel, toLevel, useSpline, moveType));
        }

        yield return null;
    }

    /// <summary>
    /// Finds the highest opened theme, then its highest opened level, and returns that level's
    /// GlobalIndex. It defaults to the first level of the first theme. Here it is used only in
    /// assertion messages.
    /// </summary>
    private int GetOpenedLastLevel()
    {
        Theme[] themes = DataContainer<Root>.Data.themes;
        Theme lastReleasedTheme = themes[0];

        for (int i = themes.Length - 1; i >= 0; --i)
        {
            if (themes[i].record.IsOpened)
            {
                lastReleasedTheme = themes[i];
                break;
            }
        }

        Level lastReleasedLevel = themes[0].levels[0];
        for (int i = lastReleasedTheme.levels.Length - 1; i >= 0; --i)
        {
            if (lastReleasedTheme.levels[i].Opened)
            {
                lastReleasedLevel = lastReleasedTheme.levels[i];
                break;
            }
        }

        return lastReleasedLevel.GlobalIndex;
    }

    /// <summary>
    /// Runs the walk: places ME just below fromLevel's item, replays its star reveal, and scrolls
    /// when changing theme. It then moves ME to toLevel over 0.5 s, plays a particle effect and a
    /// sound there, refreshes the target item and clears isMove. For READY entries with no quest
    /// popup queued, it then opens the target level as a click would, and finally restarts the
    /// bounce.
    /// </summary>
    private IEnumerator CoNextLevel(Theme fromTheme, Theme toTheme, Level fromLevel, Level toLevel, bool useSpline, string moveType)
    {
        isMove = true;
        Debugger.Assert(fromLevel != null);
        Debugger.Assert(toLevel != null);
        Debugger.Assert(fromLevel.record.Cleared);
        Debugger.Assert(toLevel.Opened);
        Debugger.Assert(themeItems.Count - 1 >= fromTheme.Index, "fTheme is null - themeItems.Count : " + themeItems.Count + " fromTheme.Index : " + fromTheme.Index + " openedLastLevel : " + GetOpenedLastLevel());
        Debugger.Assert(themeItems.Count - 1 >= toTheme.Index, "toTheme is null - themeItems.Count : " + themeItems.Count + " toTheme.Index : " + toTheme.Index + " openedLastLevel : " + GetOpenedLastLevel());

        ThemeItem fTheme = themeItems[fromTheme.Index];
        ThemeItem tTheme = themeItems[toTheme.Index];

        Debugger.Assert(fTheme.levelItems.Count - 1 >= fromLevel.Index, "fItem is null - themeIndex :" + fromTheme.Index + " levelItems.Count : " + fTheme.levelItems.Count + " fromLevel.Index : " + fromLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());
        Debugger.Assert(tTheme.levelItems.Count - 1 >= toLevel.Index, "tItem is null - themeIndex :" + toTheme.Index + " levelItems.Count : " + tTheme.levelItems.Count + " toLevel.Index : " + toLevel.Index + " openedLastLevel : " + GetOpenedLastLevel());

        LevelItem fItem = fTheme.levelItems[fromLevel.Index];
        LevelItem tItem = tTheme.levelItems[toLevel.Index];

        if (seq != null)
        {
            seq.Kill();
        }

        // ME sits 0.2 units below each item's position; every placement in this method uses the
        // same offset.
        ME.transform.position = fItem.transform.position + (Vector3.up * -0.2f);

        if (fromLevel.record.Cleared)
        {
            fItem.sign.gameObject.SetActive(false);

            fItem.emptyStars.SetActive(true);
            fItem.stars[0].gameObject.SetActive(false);
            fItem.stars[1].gameObject.SetActive(false);
            fItem.stars[2].gameObject.SetActive(false);
        }
        else
        {
            fItem.emptyStars.SetActive(false);
        }

        // Stars up to the record's grade reappear one by one, 0.3 s apart. Example: grade 2
        // reveals stars 0 and 1 and leaves star 2 hidden.
        for (int i = 0; i < fItem.stars.Length; ++i)
        {
            if (i < fromLevel.record.Grade)
            {
                fItem.stars[i].spriteName = "score_star_01";

                yield return new WaitForSeconds(0.3f);
                fItem.stars[i].gameObject.PopupFadeIn(0.3f);
            }
        }

        yield return new WaitForSeconds(0.3f);

        // Crossing themes jumps the scroll to ME's position, offset by 3 units, before the
        // straight tween.
        if (fromTheme != toTheme)
        {
            float mePosY = Mathf.Abs(ME.transform.localPosition.y - 3);
            scroll.Value = mePosY / (scroll.ContentLength - scroll.VisibleAreaLength);
        }

        // The spline walk interpolates the path parameter linearly between the two items over 0.5
        // s. Example: going from 0.2 to about 0.2667, the parameter is about 0.2333 at 0.25 s. The
        // assignment after the loop snaps ME to the exact item offset, since the last step may
        // pass the target value.
        if(useSpline)
        {
            float dur = 0.5f;
            float time = 0;
            float tVal = 0;
            float tDelta = tItem.splinePos - fItem.splinePos;

            while(time < dur)
            {
                time += Time.deltaTime;
                tVal = fItem.splinePos + tDelta * time / dur;
                Vector3 pos = fTheme.path.GetPointByDistance(tVal);

                ME.transform.position = pos;

                yield return null;
            }

            ME.transform.position = tItem.transform.position + (Vector3.up * -0.2f);
        }
        else
        {
            // Across themes ME moves in a straight line, and the fixed wait below covers the
            // tween's 0.5 s.
            HOTween.To(ME.transform, 0.5f, new TweenParms().Prop("position", tItem.transform.position + (Vector3.up * -0.2f)).Ease(EaseType.Linear));
        }

        yield return new WaitForSeconds(0.5f);

        var pf = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial_02", null);
        pf.transform.position = tItem.transform.position;
        pf.Play();

        BMSoundHelper.Play("change_block");

        yield return new WaitForSeconds(0.5f);

        tItem.UpdateItem(DataContainer<Root>.Data.currentTheme, toLevel);

        yield return new WaitForSeconds(0.5f);

        // Clicks are accepted again from here on.
        isMove = false;

        // A quest popup takes precedence over opening the next level automatically.
        if(!ShowQuestPopup() && moveType.Equals("READY"))
        {
            object[] parm = new object[3];
            parm[0] = tItem;
            parm[1] = DataContainer<Root>.Data.currentTheme;
            parm[2] = toLevel;
            OnClickLevel(parm);
        }

        yield return new WaitForSeconds(1f);

        CharacterBounce();
    }

    /// <summary>
    /// Queues either the weekend quest popups or the weekday notification, and returns whether
    /// anything was queued. Weekend quests come first: a new quest shows its popup once; otherwise
    /// a pending reward shows the alert and, unless all rewards are taken, the quest list. Weekday
    /// quests are checked only when weekend quests are hidden, and choosing PLAY in their popup
    /// changes scene.
    /// </summary>
    private bool ShowQuestPopup() 
    {
        var isShowQuestPopup = false;

        if (QuestHelper.IsShowWeekendQuest())
        {
            if (QuestHelper.IsNewWeekendQuest())
            {
                isShowQuestPopup = true;
                QuestHelper.ShownNewWeekendQuest();
                Scene.QueuePopup("WeekendQuestPopup", WEEKEND_QUEST_TYPE.UNIT);
            }
            else if(QuestHelper.HasReward())
            {
                isShowQuestPopup = true;
                Scene.QueuePopup("WeekendQuestAlertPopup", WEEKEND_QUEST_ALERT_TYPE.QUEST_COMPLETE);

                if(!QuestHelper.IsGetWeekendQuestAllReward())
                {
                    Scene.QueuePopup("WeekendQuestPopup", WEEKEND_QUEST_TYPE.UNIT);
                }
            }
        }
        else if (QuestHelper.GetIsShowWeekdaysQuest() && QuestHelper.IsNewWeekdaysQuest())
        {
            isShowQuestPopup = true;
            QuestHelper.ShownNewWeekdaysQuest();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("type", WEEKDAYSQUESTPOPUP_TYPE.NOTIFICATION);

            Scene.QueuePopup("WeekdaysQuestPopup", param, delegate (object result)
            {
                WEEKDAYSQUEST_RESULT questResult = (WEEKDAYSQUEST_RESULT)(int)result;
                if (questResult == WEEKDAYSQUEST_RESULT.PLAY)
                {
                    Scene.ChangeTo("WeekdaysQuestScene", "NONE");
                }
            });
        }

        return isShowQuestPopup;
    }

    /// <summary>
    /// Shows the empty stars, then reveals filled stars up to the grade, 0.3 s apart; for an
    /// uncleared level it hides the empty stars. The theme and level are captured at the start, so
    /// later changes to currentLevel don't affect which item animates.
    /// </summary>
    private IEnumerator CoAnimationStar()
    {
        Theme _currentTheme = DataContainer<Root>.Data.currentTheme;
        Level _currentlevel = currentLevel;

        var item = themeItems[_currentTheme.Index].levelItems[_currentlevel.Index];

        if (_currentlevel.record.Cleared)
        {
            item.emptyStars.SetActive(true);
            item.stars[0].gameObject.SetActive(false);
            item.stars[1].gameObject.SetActive(false);
            item.stars[2].gameObject.SetActive(false);

            for (int i = 0; i < item.stars.Length; ++i)
            {
                if (i < _currentlevel.record.Grade)
                {
                    item.stars[i].spriteName = "score_star_01";

                    yield return new WaitForSeconds(0.3f);
                    item.stars[i].gameObject.PopupFadeIn(0.3f);
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            item.emptyStars.SetActive(false);
        }
    }

    /// <summary>
    /// Stops the coroutines that were started by name. Coroutines started from an IEnumerator, such
    /// as CoUpdateThemeItems or CoNextLevel, are not stopped by these calls.
    /// </summary>
    public void OnLeaveScene()
    {
        isMove = false;

        if (seq != null)
        {
            seq.Kill();
        }

        StopCoroutine("CoScrollManager");
        StopCoroutine("CoAnimationStar");
        StopCoroutine("CoWeekendQuestTimer");
        StopCoroutine("CoWeekdaysQuestTimer");

        Scene.CloseOverlay("WorldOverlay");
    }

    /// <summary>
    /// Expects parm as {LevelItem, Theme, Level}, which is how CoNextLevel builds it, and ignores
    /// the call while isMove is set. Selecting a level sets the current theme and level even when a
    /// popup then turns the player away.
    /// </summary>
    void OnClickLevel(object[] parm)
    {
        LevelItem item = (LevelItem)parm[0];
        Theme t = (Theme)parm[1];
        Level l = (Level)parm[2];

        if(isMove == true)
        {
            return;
        }

        BMSoundHelper.Play("button_click");

        Debugger.Assert(t != null);
        Debugger.Assert(l != null);

        DataContainer<Root>.Data.currentTheme = t;
        currentLevel = l;

        Episode episode = DataContainer<Root>.Data.GetEpisode(t, l);

        // An episode's first level acts as its gate. Enough stars open and save the episode; an
        // already opened episode goes straight to the ready popup; otherwise the purchase popup is
        // offered, and a true result from it updates this item's sign.
        if (l == episode.levels[0])
        {
            if (DataContainer<Root>.Data.TotalStarCount >= episode.requireStarCount)
            {
                episode.record.IsOpened = true;
                episode.SaveContext();

                ShowReadyPopup(l);
            }
            else if (episode.record.IsOpened)
            {
                ShowReadyPopup(l);
            }
            else
            {
                Scene.QueuePopup("EpisodePurchasePopup", episode, 
                    delegate(object isOpen)
                    {
                        if((bool)isOpen)
                        {
                            item.SetEpisodeSign(episode);
                        }
                    }
                );
            }
        }
        else
        {
            ShowReadyPopup(l);
        }

        // This runs when the popups have only been queued, so it reflects the star-based unlock
        // but not a purchase that is still pending.
        UpdateEpisodeSign();
    }

    /// <summary>
    /// Play starts only when the popup returns READY_RESULT.PLAY; any other result leaves the
    /// player on the map.
    /// </summary>
    private void ShowReadyPopup(Level level)
    {
        Debugger.Assert(level != null, "WorldSceneHandler.ShowReadyPopup : level is null");

        Scene.QueuePopup("PlayReadyPopup", level,
            delegate(object param)
            {
                READY_RESULT result = (READY_RESULT)(int)param;

                if(result == READY_RESULT.PLAY)
                {
                    Scene.ChangeTo("PlayScene", level);
                }
            }
        );
    }

    /// <summary>
    /// Loops forever: after 0.2 s, ME drops 0.25 units over 0.3 s, then returns to its starting
    /// local position over 0.6 s. The start position is captured when this is called, so ME must
    /// already be placed.
    /// </summary>
    void CharacterBounce()
    {
        if (seq != null)
        {
            seq.Kill();
        }

        Vector3 orgPos = ME.transform.localPosition;

        var seqParms = new SequenceParms();
        seqParms.Loops(-1);

        seq = new Sequence(seqParms);
        seq.Insert(0.2f, HOTween.To(ME.transform, 0.3f, (new TweenParms()).Prop("localPosition", ME.transform.localPosition + new Vector3(0, -0.25f, 0)).Ease(EaseType.Linear)));
        seq.Append(HOTween.To(ME.transform, 0.6f, (new TweenParms()).Prop("localPosition", orgPos).Ease(EaseType.Linear)));
        seq.Play();
    }

    /// <summary>
    /// Refreshes jewel boxes over the same clamped window as CoUpdateThemeItems, since themes
    /// outside that window have no items.
    /// </summary>
    private void SetJewelBox()
    {
        for (int i = Mathf.Max(viewThemeIndex - 1, 0), cnt = Mathf.Min(viewThemeIndex + 1, DataContainer<Root>.Data.themes.Length - 1); i <= cnt; ++i)
        {
            themeItems[i].SetJewelBox();
        }
    }

    /// <summary>
    /// Reapplies the star-based unlock to the current level's episode and, when the level is that
    /// episode's first, updates its gate sign.
    /// </summary>
    private void UpdateEpisodeSign()
    {
        Episode episode = DataContainer<Root>.Data.GetEpisode(DataContainer<Root>.Data.currentTheme, currentLevel);
        CheckUnlockedEpisode(episode);
            
        if (episode.levels[0] == currentLevel)
        {
            themeItems[DataContainer<Root>.Data.currentTheme.Index].UpdateEpisodeSign(episode, currentLevel);
        }
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click");
        Scene.QueuePopup("QuitPopup", null);
    }

    /// <summary>
    /// Opens and saves the episode once the total star count reaches its requirement; it never
    /// closes an episode.
    /// </summary>
    private void CheckUnlockedEpisode(Episode episode)
    {
        Debugger.Assert(episode != null, "WorldSceneHandler.CheckUnlockedEpisode : episode is null");

        if (episode.requireStarCount <= DataContainer<Root>.Data.TotalStarCount)
        {
            episode.record.IsOpened = true;
            episode.SaveContext();
        }
    }

    /// <summary>
    /// There is no daily reward before the second level of the first theme's second episode is
    /// opened. A stored date that cannot be parsed is replaced with today's date and counts as a
    /// chance. Otherwise there is a chance once the stored date is earlier than now.
    /// </summary>
    private bool IsDailyRewardChance()
    {
        if (DataContainer<Root>.Data.themes[0].episodes[1].levels[1].Opened == false)
        {
            return false;
        }

        DateTime dailyRewardDTime = new DateTime();

        if (DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out dailyRewardDTime) == false)
        {
            PlayerPrefs.SetString("dailyRewardDate", DateTime.Today.ToString("yyyy/MM/dd"));
            PlayerPrefs.Save();

            return true;
        }

        return dailyRewardDTime < DateTime.Now;
    }

    void Update()
    {

    }

    /// <summary>
    /// After a 0.1 s delay it computes the scroll value at ME's position, using the same 7-unit
    /// offset as ScrollMoveToCharacter. It then compares the scroll value with the last one seen
    /// once a second. On a change, it rebuilds the theme window around whichever theme the content
    /// offset now shows. It tells the overlay to show the jump-to-ME button when the view is more
    /// than 0.01 away from ME's value, and to hide it otherwise.
    /// </summary>
    private IEnumerator CoScrollManager()
    {
        yield return new WaitForSeconds(0.1f);

        float meScrollValue;

        if (DataContainer<Root>.Data.currentTheme.Index == 0 && (currentLevel.Index >= 0 && currentLevel.Index < 5))
        {
            meScrollValue = 0;
        }
        else
        {
            float mePosY = Mathf.Abs(ME.transform.localPosition.y - 7);
            meScrollValue = mePosY / (scroll.ContentLength - scroll.VisibleAreaLength);
        }

        float prevScrollValue = meScrollValue;

        // The jump-to-ME button starts hidden until the first scroll change is seen.
        Scene.SendMessage<WorldOverlayHandler>("ShowME", false);

        while (true)
        {
            yield return new WaitForSeconds(1f);

            // 스크롤 위치값이 변경 되었는지 체크
            float scrollValue = scroll.Value;
            if (prevScrollValue != scrollValue)
            {
                // theme items update
                for (int i = 0, cnt = themeObjs.Length; i < cnt; ++i)
                {
                    if (themeObjs[i].IsViewTheme(scroll.contentContainer.transform.localPosition.y))
                    {
                        int prevThemeIndex = viewThemeIndex;

                        viewThemeIndex = i;
                        StartCoroutine(CoUpdateThemeItems(prevThemeIndex, false, "NONE", false));
                        break;
                    }
                }

                // worldOverlay의 me 이동 버튼 처리
                var diff = Mathf.Abs(meScrollValue - scrollValue);
                if (diff > 0.01f)
                {
                    Scene.SendMessage<WorldOverlayHandler>("ShowME", true);
                }
                else
                {
                    Scene.SendMessage<WorldOverlayHandler>("ShowME", false);
                }

                prevScrollValue = scrollValue;
            }
        }
    }
    #endregion
}

/*
 * Drives the in-game overlay of a match-style board game: the move or time counter, the level
 * label, the combo and shuffle word effects, the item buttons, and the flight of collected mission
 * pieces to their goal icons. Board and game events reach it through static event hooks that
 * OnEnterUIOveray subscribes and OnLeaveUIOveray removes, so these two calls must be paired.
 * Clicking an item button sets the private Equipment property, which raises that button, shows the
 * board mask and names the item. A later panel click, or a public Use method, spends one item from
 * the wallet and hits boards through the game manager. Each use ends by refreshing the button
 * counts and setting Equipment back to NONE.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Linq;
using PriveLio.Diagnostics;

public class PlayOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{

    // single variables.
    public Camera cam;
    public Mission mission;
    /// <summary>
    /// Parent transform for pooled word effects (combo, shuffle, bonus).
    /// </summary>
    public Transform effects;
    /// <summary>
    /// Its size is rebuilt from the board's occupied span, and the item text and warning message
    /// are placed at its top edge.
    /// </summary>
    public tk2dUIMask mask;
    /// <summary>
    /// Shown while an item is held or frog jump is enabled; its position is an offset from the
    /// value cached in Awake.
    /// </summary>
    public GameObject boardMask;
    public tk2dTextMesh winningConditionLabel;
    public tk2dTextMesh itemText;
    public ItemButton[] itemButtons;
    public tk2dTextMesh levelNumber;
    public GameObject warningMessage;
    private Vector3 orgMaskPos;
    private Vector3 orgWarningMessagePosition;


    /// <summary>
    /// Backing field for Equipment. Writing it directly skips the setter's side effects: the
    /// suggestion stop, the mask, the button raise and the label.
    /// </summary>
    public GAME_ITEM equipment = GAME_ITEM.NONE;
    /// <summary>
    /// Only a change of value has effects. Setting the same item again returns at once, so repeated
    /// resets to NONE are cheap and do not touch the toggles.
    /// </summary>
    private GAME_ITEM Equipment
    {
        get { return equipment; }
        set
        {
            if (equipment == value) return;

            equipment = value;

            // The piece suggestion is stopped on every change, so it does not stay on screen while
            // an item is picked or put down.
            JMFUtils.GM.StopSuggestPiece();
            ShowBoardMask(equipment != GAME_ITEM.NONE);
            Vector3 targetPosition;

            switch (equipment)
            {
                case GAME_ITEM.NONE:
                    {
                        // Putting the item down resets every button to z 0 and turns off every
                        // toggle. This indexes itemToggleButtons with itemButtons' indices, so the
                        // two arrays must stay the same length, as Awake builds them.
                        for (int i = 0, iend = itemButtons.Length; i < iend; i++)
                        {
                            targetPosition = itemButtons[i].transform.localPosition;
                            targetPosition.z = 0;
                            itemButtons[i].transform.localPosition = targetPosition;
                            itemToggleButtons[i].IsOn = false;
                        }

                        itemText.text = string.Empty;
                        break;
                    }
                case GAME_ITEM.HAMMER: itemText.text = "Hammer"; break;
                case GAME_ITEM.HONEY_BRUSH: itemText.text = "Honey Brush"; break;
                case GAME_ITEM.HONEY_STICK: itemText.text = "Honey Stick"; break;
                case GAME_ITEM.MAGIC_WAND: itemText.text = "Magic Wand"; break;
                case GAME_ITEM.CHANGE_LOLLIPOP: itemText.text = "Change Lollipop"; break;
                case GAME_ITEM.MYSTIC_POWDER: itemText.text = "Mystic Powder"; break;
            }
            itemText.Commit();

            // Only the first button whose itemType matches is moved to z -10. This offsets the
            // held item from the other buttons, which the NONE case keeps at z 0.
            if (equipment != GAME_ITEM.NONE)
            {
                for (int i = 0, iend = itemButtons.Length; i < iend; i++)
                {
                    if (itemButtons[i].itemType == equipment)
                    {
                        targetPosition = itemButtons[i].transform.localPosition;
                        targetPosition.z = -10f;
                        itemButtons[i].transform.localPosition = targetPosition;
                        break;
                    }
                }
            }

        }
    }

    public GameObject warningExchanger;


    /// <summary>
    /// Item sets for the three level kinds, in button order. ArrangeItemButtons reads exactly five
    /// entries from whichever set it picks, so each array needs at least five.
    /// </summary>
    readonly GAME_ITEM[] penguinModeItems = new GAME_ITEM[] { GAME_ITEM.HAMMER, GAME_ITEM.HONEY_BRUSH, GAME_ITEM.HONEY_STICK, GAME_ITEM.CHANGE_LOLLIPOP, GAME_ITEM.MYSTIC_POWDER };
    readonly GAME_ITEM[] shadedModeItems = new GAME_ITEM[] { GAME_ITEM.HAMMER, GAME_ITEM.HONEY_BRUSH, GAME_ITEM.HONEY_STICK, GAME_ITEM.MAGIC_WAND, GAME_ITEM.CHANGE_LOLLIPOP };
    readonly GAME_ITEM[] etcModeItems = new GAME_ITEM[] { GAME_ITEM.HONEY_BRUSH, GAME_ITEM.HONEY_STICK, GAME_ITEM.MAGIC_WAND, GAME_ITEM.CHANGE_LOLLIPOP, GAME_ITEM.MYSTIC_POWDER };

    /// <summary>
    /// Created lazily by AnimateGain as a clone of winningConditionLabel. It is reused for every
    /// later gain.
    /// </summary>
    tk2dTextMesh winningConditionGainLabel;
    /// <summary>
    /// Parallel to itemButtons: entry i is the toggle component on button i.
    /// </summary>
    tk2dUIToggleButton[] itemToggleButtons;

    void Awake()
    {
        Director.InspectPublicField(this);
        // The original mask position is cached once, so UpdateMaskPosition can apply each height
        // as an offset from it rather than adding offsets together.
        orgMaskPos = boardMask.transform.localPosition;


        itemToggleButtons = new tk2dUIToggleButton[this.itemButtons.Length];
        for (int i = 0, iend = this.itemButtons.Length; i < iend; ++i)
        {
            itemToggleButtons[i] = itemButtons[i].GetComponent<tk2dUIToggleButton>();
        }
    }

    public void DoDataExchange() { }

    /// <summary>
    /// Registers the overlay with the game manager and hooks every event handler. Entering twice
    /// without leaving would subscribe each handler twice, and each event would then run twice.
    /// </summary>
    public void OnEnterUIOveray(object param)
    {
        JMFUtils.GM.playOverlayHandler = this;
        JMFRelay.OnClickPanel += OnClickPanel;
        JMFRelay.OnClickPiece += OnClickPiece;
        JMFRelay.OnFinishCombo += OnFinishCombo;
        JMFRelay.OnShuffle += OnShuffle;
        JMFRelay.OnGameOver += OnGameOver;
        JMFRelay.OnStartBonus += OnStartBonus;
        JMFRelay.OnPlayerMove += OnPlayerMove;
        JMFRelay.OnChangeRemainMove += OnChangeRemainMove;
        JMFRelay.OnChangeRemainTime += OnChangeRemainTime;
        GameManager.OnEnableFrogJump += OnEnableFrogJump;

        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
    }

    /// <summary>
    /// Removes exactly the handlers added on entry, then puts down any held item and clears the
    /// mission's events.
    /// </summary>
    public void OnLeaveUIOveray()
    {
        JMFRelay.OnClickPanel -= OnClickPanel;
        JMFRelay.OnClickPiece -= OnClickPiece;
        JMFRelay.OnFinishCombo -= OnFinishCombo;
        JMFRelay.OnShuffle -= OnShuffle;
        JMFRelay.OnGameOver -= OnGameOver;
        JMFRelay.OnStartBonus -= OnStartBonus;
        JMFRelay.OnPlayerMove -= OnPlayerMove;
        JMFRelay.OnChangeRemainMove -= OnChangeRemainMove;
        JMFRelay.OnChangeRemainTime -= OnChangeRemainTime;
        GameManager.OnEnableFrogJump -= OnEnableFrogJump;

        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;


        this.ResetToggleItem();

        mission.DeleteEvent();
    }

    /// <summary>
    /// Setting Equipment already turns off all toggles when the value changes. This loop and the
    /// mask call also cover the case where Equipment was already NONE, when the setter returns
    /// early.
    /// </summary>
    public void ResetToggleItem()
    {
        Equipment = GAME_ITEM.NONE;
        for (int i = 0, iend = itemToggleButtons.Length; i < iend; ++i)
        {
            itemToggleButtons[i].IsOn = false;
        }
        ShowBoardMask(false);
    }

    /// <summary>
    /// Any wallet change refreshes all buttons; the changed item and its count are not used.
    /// </summary>
    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        this.UpdateItems();
    }

    // The moves (or seconds) left.
    void OnChangeRemainMove(int remain)
    {
        winningConditionLabel.text = remain.ToString();
        winningConditionLabel.Commit();
    }

    /// <summary>
    /// Rounds up, so the label shows 1 until the time actually reaches zero. For example, 12.3
    /// seconds shows as 13 and 0.2 seconds shows as 1.
    /// </summary>
    void OnChangeRemainTime(float remain)
    {
        OnChangeRemainMove(Mathf.CeilToInt(remain));
    }

    /// <summary>
    /// Sets the level title and the starting counter, which is the given time for timer levels and
    /// the allowed moves otherwise. It then refreshes the mission and lays out the item buttons for
    /// this level.
    /// </summary>
    public void OnGameReady(int number)
    {
        levelNumber.text = string.Format("LEVEL {0}", number);
        levelNumber.Commit();
        OnChangeRemainMove(JMFUtils.GM.CurrentLevel.isTimerGame ? Mathf.CeilToInt(JMFUtils.GM.GivenTime) : JMFUtils.GM.AllowedMoves);

        mission.UpdateMission();

        ArrangeItemButtons();
    }

    /// <summary>
    /// Runs on every panel click. The two game manager calls happen before any item check, so they
    /// run whether or not an item is held.
    /// </summary>
    void OnClickPanel(Point pt)
    {
        JMFUtils.GM.SetAvailableDestroyForLavaCake();
        JMFUtils.GM.SetAvailableDestroyForPancakeFountain();

        // Hammer, Change Lollipop and Mystic Powder do nothing here and stay equipped. Their
        // effects are applied through the public UseHammer, UseChangeLollipop and UseMysticPowder
        // methods.
        if (Equipment == GAME_ITEM.CHANGE_LOLLIPOP)
        {
            return;
        }

        if (Equipment == GAME_ITEM.MYSTIC_POWDER)
        {
            return;
        }

        if (Equipment == GAME_ITEM.HAMMER)
        {
            return;
        }

        // Clicks on empty panels or on an unsettled board return without spending the item, and
        // the item stays equipped.
        Board bd = JMFUtils.GM[pt];
        if (bd.PND is EmptyPanel)
            return;

        if (JMFUtils.GM.IsAllBoardStable == false)
        {
            return;
        }
        Debugger.Assert((pt.X >= 0 && pt.Y >= 0), "PlayOverlayHandler.OnClickPanel : pt is " + pt);

        // With no item held, nothing here matches; the refresh and the reset to NONE below then
        // have no visible effect.
        switch (Equipment)
        {
            case GAME_ITEM.HONEY_BRUSH:
                UseHoneyBrush(pt, 0.1f); break;

            case GAME_ITEM.HONEY_STICK:
                UseHoneyStick(pt, 0.1f); break;


            case GAME_ITEM.MAGIC_WAND:
                UseMagicWand(pt, 0.1f); break;
        }

        // Runs after the honey and wand uses, which do not refresh or unequip on their own. It
        // also unequips when the wand returned early without spending anything.
        UpdateItems();
        Equipment = GAME_ITEM.NONE;
    }

    /// <summary>
    /// Spends one hammer and hits the clicked board after a 1.2 delay. At the same time it plays a
    /// hammer effect that flies from the "item_hammer" object to that board.
    /// </summary>
    public void UseHammer(Point pt)
    {
        Debugger.Assert((pt.X >= 0 && pt.Y >= 0), "PlayOverlayHandler.UseHammer : pt is " + pt);

        PriveLio.Wallet.Use("hammer", 1);

        Board bd = JMFUtils.GM[pt];
        bd.Hit(1.2f);

        var itemStart = GameObject.Find("item_hammer");
        var toPos = itemStart.transform.position;
        toPos.z--;

        // Moves the board position into this overlay's space by subtracting the scene root
        // position and the scene camera's local offset, then adding this transform's position.
        // Both points are then moved one unit toward negative z.
        var destPos = JMFUtils.GM[pt].Position - (Scene.CurrentScene().gameObject.transform.position + Scene.SceneCamera.transform.localPosition - this.transform.position);
        destPos.z--;

        var crash =
            BMPool.GetItem<BlockCrash>("BlockCrash");
        crash.PlayHammer(toPos, destPos);

        Scene.CurrentScene().SendMessage("MarkOnUseItem", "Hammer");

        UpdateItems();

        Equipment = GAME_ITEM.NONE;
    }

    /// <summary>
    /// Clears the clicked row. Both directional walks start at the clicked board, hit each
    /// non-empty board they pass after a 0.8 delay, and collect those boards. The leftmost and
    /// rightmost collected boards then set the start and width of the honey line effect.
    /// </summary>
    void UseHoneyBrush(Point pt, float delayTime = 0.1f)
    {
        Debugger.Assert((pt.X >= 0 && pt.Y >= 0), "PlayOverlayHandler.UseHoneyBrush : pt is " + pt);

        PriveLio.Wallet.Use("honey_brush", 1);

        Board bd = JMFUtils.GM[pt];

        List<Board> bds = new List<Board>();

        // Note: 타일의 렌더링 범위 때문에 0.8초로 수정된 바 있음.

        GetBoardByDirection(ref bds, bd, JMF_DIRECTION.LEFT, 0.8f, 0.0f);
        GetBoardByDirection(ref bds, bd, JMF_DIRECTION.RIGHT, 0.8f, 0.0f);

        Board left = bd;
        Board right = bd;
        // Worked example: clicking x=4 in a row occupied from x=2 to x=6 collects 4, 3 and 2, then
        // 5 and 6. Here left is x=2, right is x=6, and the line spans 4 cells.
        for (int i = 0, iend = bds.Count; i < iend; ++i)
        {
            if (left.X > bds[i].X)
                left = bds[i];
            if (right.X < bds[i].X)
                right = bds[i];
        }

        var crash =
            BMPool.GetItem<BlockCrash>("BlockCrash");
        crash.PlayHoneyLine(left.Position, right.X - left.X, true, 0.8f);

        BMSoundHelper.Play("line");
        Scene.CurrentScene().SendMessage("MarkOnUseItem", "HoneyBrush");
    }

    /// <summary>
    /// The vertical form of UseHoneyBrush. Top is the collected board with the smallest Y and bot
    /// the one with the largest. The line effect starts at bot and spans bot.Y - top.Y cells.
    /// </summary>
    void UseHoneyStick(Point pt, float delayTime = 0.1f)
    {
        Debugger.Assert((pt.X >= 0 && pt.Y >= 0), "PlayOverlayHandler.UseHoneyStick : pt is " + pt);

        PriveLio.Wallet.Use("honey_stick", 1);

        Board bd = JMFUtils.GM[pt];

        List<Board> bds = new List<Board>();

        // Note: 타일의 렌더링 범위 때문에 0.8초로 수정된 바 있음.
        GetBoardByDirection(ref bds, bd, JMF_DIRECTION.UP, 0.8f, 0.0f);
        GetBoardByDirection(ref bds, bd, JMF_DIRECTION.DOWN, 0.8f, 0.0f);

        Board top = bd;
        Board bot = bd;
        for (int i = 0, iend = bds.Count; i < iend; ++i)
        {
            if (top.Y > bds[i].Y)
                top = bds[i];
            if (bot.Y < bds[i].Y)
                bot = bds[i];
        }

        var crash =
            BMPool.GetItem<BlockCrash>("BlockCrash");
        crash.PlayHoneyLine(bot.Position, bot.Y - top.Y, false, 0.8f);

        BMSoundHelper.Play("line");
        Scene.CurrentScene().SendMessage("MarkOnUseItem", "HoneyStick");
    }

    /// <summary>
    /// Spends one powder and hits each listed point with Hit's default delay. An empty list still
    /// spends the item and hits nothing.
    /// </summary>
    public void UseMysticPowder(List<Point> points)
    {
        Debugger.Assert(points != null, "PlayOverlayHandler.UseMysticPowder : points is null");

        JMFUtils.GM.SetAvailableDestroyForLavaCake();
        JMFUtils.GM.SetAvailableDestroyForPancakeFountain();

        PriveLio.Wallet.Use("mystic_powder", 1);
        Scene.CurrentScene().SendMessage("MarkOnUseItem", "MysticPowder");

        for (int i = 0, iend = points.Count; i < iend; ++i)
        {
            JMFUtils.GM[points[i]].Hit();
        }

        UpdateItems();
        Equipment = GAME_ITEM.NONE;
    }


    /// <summary>
    /// Returns without spending the wand when the clicked board has no matchable piece. Otherwise
    /// it hits every filled, matchable board of the clicked piece's color, including the clicked
    /// one, each after delayTime and with a conversion particle.
    /// </summary>
    void UseMagicWand(Point pt, float delayTime = 0.1f)
    {
        Debugger.Assert((pt.X >= 0 && pt.Y >= 0), "PlayOverlayHandler.UseMagicWand : pt is " + pt);

        Board bd = JMFUtils.GM[pt];
        if (bd.Piece == null || bd.Piece.PD == null || bd.Piece.IsMatchable() == false)
        {
            return;
        }

        PriveLio.Wallet.Use("magic_wand", 1);

        int colorIndex = bd.ColorIndex;
        foreach (Board bd1 in JMFUtils.GM.Boards)
        {
            if (bd1.IsFilled == false) continue;

            // 먹을 수 있는 넘만 고상하게 먹자
            if (bd1.Piece.IsMatchable() == false) continue;

            if (bd1.Piece.ColorIndex != colorIndex) continue;

            {
                ParticlePlayer p = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial", JMFUtils.GM.transform);
                p.transform.localPosition = bd1.LocalPosition;
                p.Play();
            }

            bd1.Hit(delayTime);
        }

        BMSoundHelper.Play("snow_attack");
        BMSoundHelper.Play("combo1");

        Scene.CurrentScene().SendMessage("MarkOnUseItem", "MagicWand");
    }

    /// <summary>
    /// Only spends the item, plays the sound, reports the use and unequips. No board change happens
    /// in this method.
    /// </summary>
    public void UseChangeLollipop()
    {
        // 색 바꾸는 아이템 실행
        // 일단 효과음.
        PriveLio.Wallet.Use("change_lollipop", 1);

        BMSoundHelper.Play("combo1");

        Scene.CurrentScene().SendMessage("MarkOnUseItem", "ChangeLollipop");

        UpdateItems();

        Equipment = GAME_ITEM.NONE;
    }


    void OnClickPiece(Point pt)
    {
        BMSoundHelper.Play("touch");
    }

    /// <summary>
    /// Combos under 4 neither update the best-combo record nor show a word.
    /// </summary>
    void OnFinishCombo(int comboCount)
    {
        if (comboCount < 4) return;

        if (comboCount > DataContainer<Data.Root>.Data.gameData.record.BestCombo)
        {
            DataContainer<Data.Root>.Data.gameData.record.BestCombo = comboCount;
        }

        WordEffect effect =
            BMPool.GetItem<WordEffect>("WordEffect", effects);
        // Each step is one combo higher: 4 shows GOOD, 5 GREAT, 6 FANTASTIC, 7 PERFECT, 8 AWESOME,
        // and 9 or more CRAZY.
        if (comboCount > 8)
            effect.ShowWord(WORD_TYPE.CRAZY);
        else if (comboCount > 7)
            effect.ShowWord(WORD_TYPE.AWESOME);
        else if (comboCount > 6)
            effect.ShowWord(WORD_TYPE.PERFECT);
        else if (comboCount > 5)
            effect.ShowWord(WORD_TYPE.FANTASTIC);
        else if (comboCount > 4)
            effect.ShowWord(WORD_TYPE.GREAT);
        else if (comboCount > 3)
            effect.ShowWord(WORD_TYPE.GOOD);
    }

    void OnShuffle()
    {
        WordEffect effect =
            BMPool.GetItem<WordEffect>("WordEffect", effects);
        effect.ShowWord(WORD_TYPE.SHUFFLE);
        // Plays the shuffle sound half a second after the word appears. Invoke finds the method by
        // its name string, so renaming PlayShuffle breaks the sound without a compile error.
        Invoke("PlayShuffle", 0.5f);
    }

    void PlayShuffle()
    {
        BMSoundHelper.Play("shuffle");
    }

    /// <summary>
    /// Only puts down any held item; the returned value is always 0.
    /// </summary>
    int OnGameOver(bool isWin, int grade, int score)
    {
        Equipment = GAME_ITEM.NONE;

        return 0;
    }

    void OnStartBonus()
    {
        Equipment = GAME_ITEM.NONE;

        WordEffect effect =
            BMPool.GetItem<WordEffect>("WordEffect", effects);
        effect.ShowWord(WORD_TYPE.BONUS);
    }

    void OnPlayerMove()
    {
        Equipment = GAME_ITEM.NONE;
    }

    void OnEnableFrogJump(bool isEnabled)
    {
        ShowBoardMask(isEnabled);
    }

    /// <summary>
    /// Handles taps on an item toggle. Outside PLAY, or while the board is settling, it turns the
    /// toggle back off and ignores the tap. With stock left it picks the item up or puts it down.
    /// With none left it pauses the game and opens the buy popup, whose callback resumes play.
    /// </summary>
    void OnClickItem(tk2dUIToggleButton toggle)
    {
        Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickItem : " + toggle.gameObject.name + " Toggle is null.");

        if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY || JMFUtils.GM.IsAllBoardStable == false)
        {
            toggle.IsOn = false;
            return;
        }

        GAME_ITEM itemType = toggle.gameObject.GetComponent<ItemButton>().itemType;
        string itemName = GetItemName(itemType);
        if (PriveLio.Wallet.GetItemCount(itemName) > 0)
        {
            // Holding Change Lollipop and tapping any item button first calls RemoveColorSwitcher
            // on the game manager.
            if (Equipment == GAME_ITEM.CHANGE_LOLLIPOP)
            {
                JMFUtils.GM.RemoveColorSwitcher();
            }
            if (toggle.IsOn)
            {
                // The item in hand is put down first: its button lowers and its toggle turns off.
                Equipment = GAME_ITEM.NONE;
                // Setting NONE just turned off every toggle, this one included, so it is switched
                // back on before the new item is equipped.
                toggle.IsOn = true;
                Equipment = itemType;
            }
            else
            {
                Equipment = GAME_ITEM.NONE;
            }
        }
        // if don't have item to use..
        else
        {
            toggle.IsOn = false;
            JMFUtils.GM.Pause();

            string strItemType = itemType.ToString();
            // The BOOST_ITEM_TYPE is found by the GAME_ITEM member's name. Both enums must
            // therefore share member names, or Enum.Parse throws an ArgumentException.
            BOOST_ITEM_TYPE boostItemType = (BOOST_ITEM_TYPE)System.Enum.Parse(typeof(BOOST_ITEM_TYPE), strItemType);

            Scene.ShowPopup("BuyPopup", boostItemType, BuyCallback);
        }
        BMSoundHelper.Play("touch");
    }

    /// <summary>
    /// Maps an item to the wallet key used by GetItemCount; the Use methods pass the same strings
    /// directly.
    /// </summary>
    string GetItemName(GAME_ITEM itemType)
    {
        string itemName = string.Empty;
        switch (itemType)
        {
            case GAME_ITEM.HAMMER: itemName = "hammer"; break;
            case GAME_ITEM.HONEY_BRUSH: itemName = "honey_brush"; break;
            case GAME_ITEM.HONEY_STICK: itemName = "honey_stick"; break;
            case GAME_ITEM.MAGIC_WAND: itemName = "magic_wand"; break;
            case GAME_ITEM.CHANGE_LOLLIPOP: itemName = "change_lollipop"; break;
            case GAME_ITEM.MYSTIC_POWDER: itemName = "mystic_powder"; break;
            default:
                Debugger.Assert(true, "PlayOverlayHandler.GetItemName : itemType is null.");
                break;
        }
        return itemName;
    }

    /// <summary>
    /// The click sound always plays, but the escape message is sent only during PLAY.
    /// </summary>
    void OnClickPause(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY) return;

        Scene.CurrentScene().SendMessage("OnEscape");
    }

    void ShowBoardMask(bool isEnable)
    {
        boardMask.SetActive(isEnable);
    }

    /// <summary>
    /// Completes the pause from OnClickItem: it refreshes counts after a possible purchase and
    /// resumes the game.
    /// </summary>
    void BuyCallback(object param)
    {
        UpdateItems();
        JMFUtils.GM.Resume();
    }

    /// <summary>
    /// Hits the boards beyond bd in one direction, but not bd itself, with delays that grow per
    /// step. For example, a delayTime of 0.1 gives 0.1, 0.2, 0.3 and so on.
    /// </summary>
    void DestroyDirection(Board bd, JMF_DIRECTION direction, float delayTime)
    {
        Debugger.Assert(bd != null, "PlayOverlayHandler.DestroyDirection : Board is null.");

        Board b = bd[direction];
        float time = delayTime;
        while (b != null)
        {
            b.Hit(time);
            b = b[direction];
            time += delayTime;
        }
    }
    /// <summary>
    /// Walks from bd itself to the board edge. It skips empty panels but keeps walking past them.
    /// Contains stops a board from being hit twice when a LEFT and a RIGHT walk both start at the
    /// same board. With delayTime 0, every board is hit at startTime.
    /// </summary>
    void GetBoardByDirection(ref List<Board> boards, Board bd, JMF_DIRECTION direction, float startTime, float delayTime)
    {
        Debugger.Assert(bd != null, "PlayOverlayHandler.DestroyDirection : Board is null.");

        Board b = bd;
        float time = startTime + delayTime;
        while (b != null)
        {
            if (b != null && b.PND is EmptyPanel == false && boards.Contains(b) == false)
            {
                boards.Add(b);
                b.Hit(time);
            }
            b = b[direction];
            time += delayTime;
        }
    }

    /// <summary>
    /// The order matters: the mask size must be rebuilt before the item text and the warning
    /// message are placed, because both read mask.size.
    /// </summary>
    void UpdateMaskPositionAndSize(float height)
    {
        UpdateMaskPosition(height);
        UpdateMaskSize();
        UpdateItemTextPosition();
        UpdateWarningMesssgePosition(height);
    }

    void UpdateMaskPosition(float height)
    {
        Vector3 maskPosition = orgMaskPos;
        maskPosition.y += height;
        boardMask.transform.localPosition = maskPosition;
    }

    /// <summary>
    /// Places the warning at the mask's top edge and then raises it by height as well.
    /// </summary>
    void UpdateWarningMesssgePosition(float height)
    {
        Vector3 position = Vector3.zero;
        position.y = this.mask.transform.localPosition.y;
        position.y += mask.size.y * 0.5f + height;
        position.z = -1f;
        this.warningMessage.transform.localPosition = position;
    }

    /// <summary>
    /// For each column it measures the span from the first to the last non-empty panel, counting
    /// empty cells between them, and takes the tallest span as the mask height. The same is done
    /// across each row for the width, which is kept in maxRow. A column or row with no non-empty
    /// panel gets -1 from both searches, which gives a span of 1.
    /// </summary>
    void UpdateMaskSize()
    {
        int maxCol = 0;
        for (int i = 0; i < GameManager.WIDTH; i++)
        {
            List<bool> boardEmpty = new List<bool>();
            for (int j = 0; j < GameManager.HEIGHT; j++)
            {
                if (JMFUtils.GM[i, j].PND is EmptyPanel)
                {
                    boardEmpty.Add(true);
                }
                else
                {
                    boardEmpty.Add(false);
                }
            }

            int start = boardEmpty.FindIndex((empty) =>
            {
                return empty == false;
            });
            int last = boardEmpty.FindLastIndex((empty) =>
            {
                return empty == false;
            });

            int col = last - start + 1;
            maxCol = Mathf.Max(maxCol, col);
        }

        int maxRow = 0;
        for (int i = 0; i < GameManager.HEIGHT; i++)
        {
            List<bool> boardEmpty = new List<bool>();
            for (int j = 0; j < GameManager.WIDTH; j++)
            {
                if (JMFUtils.GM[j, i].PND is EmptyPanel)
                {
                    boardEmpty.Add(true);
                }
                else
                {
                    boardEmpty.Add(false);
                }
            }

            int start = boardEmpty.FindIndex((empty) =>
            {
                return empty == false;
            });
            int last = boardEmpty.FindLastIndex((empty) =>
            {
                return empty == false;
            });

            int row = last - start + 1;
            maxRow = Mathf.Max(maxRow, row);
        }

        // Worked example: if the longest occupied row covers 7 cells and the tallest column covers
        // 9, the mask is 7 by 9 times GM.Size.
        float width = maxRow * JMFUtils.GM.Size;
        float height = maxCol * JMFUtils.GM.Size;

        this.mask.size = new Vector2(width, height);
        this.mask.Build();
    }

    /// <summary>
    /// Centres the item text horizontally and sets it on the mask's top edge, half the mask height
    /// above its centre.
    /// </summary>
    void UpdateItemTextPosition()
    {
        Vector3 position = Vector3.zero;
        position.y = this.mask.transform.localPosition.y;
        position.y += mask.size.y * 0.5f;
        position.z = -1f;
        itemText.transform.localPosition = position;
    }

	/// <summary>
	/// Shows a "+amount" label that rises and fades over one second.
	/// </summary>
	Sequence AnimateGain(int amount)
    {
        if (winningConditionGainLabel == null)
        {
            winningConditionGainLabel = Instantiate(winningConditionLabel);
            winningConditionGainLabel.transform.parent = winningConditionLabel.transform;
            winningConditionGainLabel.transform.localPosition = winningConditionLabel.transform.localPosition;
        }

        // The sequence below uses the clone's instance id, so this completes any earlier gain
        // animation before its values are reset and it starts again.
        HOTween.Complete(winningConditionGainLabel.GetInstanceID());
        winningConditionGainLabel.color = Color.white;
        winningConditionGainLabel.text = string.Format("+{0}", amount);
        winningConditionGainLabel.scale = Vector3.one;
        winningConditionGainLabel.Commit();

        // It starts two units below its parent label, then rises to half a unit above the label's
        // own local position. At the same time its alpha eases to 0.
        winningConditionGainLabel.transform.localPosition = Vector3.down * 2;

        Vector3 winningConditionJumpDestination = winningConditionLabel.transform.localPosition;
        winningConditionJumpDestination.y += 0.5f;
        float animDuration = 1.0f;

        Sequence winningConditionGet = new Sequence(new SequenceParms().
            IntId(winningConditionGainLabel.GetInstanceID()));
        winningConditionGet.Insert(0, HOTween.To(winningConditionGainLabel.transform, animDuration,
            new TweenParms().
            Prop("localPosition", winningConditionJumpDestination).
            Ease(EaseType.EaseOutQuad)));

        winningConditionGet.Insert(0, HOTween.To(winningConditionGainLabel, animDuration,
            new TweenParms().
            Prop("color", new Color(1, 1, 1, 0)).
            Ease(EaseType.EaseInCirc)));

        winningConditionGet.Play();

        return winningConditionGet;
    }

    void OnClickCoin(tk2dUIItem item)
    {
        if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY) return;

        BMSoundHelper.Play("button_click");

        JMFUtils.GM.Pause();

        Scene.ShowPopup("StorePopup", null, param =>
        {
            this.UpdateItems();
            JMFUtils.GM.Resume();
        });
    }

    void UpdateItems()
    {
        for (int i = 0; i < itemButtons.Length; i++)
        {
            itemButtons[i].UpdateItem();
        }
    }

    void OnClickEdit()
    {

    }

    /// <summary>
    /// obj must be an object array holding the pooled sprite GameObject at index 0 and the mission
    /// target name at index 1. A sprite for a target this mission does not track goes straight back
    /// to the pool.
    /// </summary>
    public void AnimateGainMissionItem(object obj, System.Action onComplete)
    {
        Debugger.Assert((obj != null), "PlayOverlayHandler.AnimateGainMissionItem : Items are null.");

        object[] items = (object[])obj;
        var sprite = (GameObject)items[0];
        var targetName = (string)items[1];

        if (mission.IsContainTarget(targetName) == false)
        {
            BMPool.Abandon(sprite);
            return;
        }

        // The board is drawn by the scene camera and the goal icon by this overlay's camera. The
        // sprite's position is therefore converted to screen space and then back into cam's world.
        var screenPos = Scene.SceneCamera.WorldToScreenPoint(sprite.transform.position);
        var worldPos = cam.ScreenToWorldPoint(screenPos);

        var pos = Vector3.zero;
        var newPos = worldPos;
        newPos.z = pos.z - 1;

        tk2dSprite targetObj = null;

        // 튀는 파티클 추가
        if (targetName == "IcePop"
            || targetName == "IcecreamCone" || targetName == "CollectPenguin"
            || targetName == "Collect04" || targetName == "Collect05")
        {
            BlockCrash crash = BMPool.GetItem<BlockCrash>("BlockCrash");
            crash.ShowEffectCollect02(newPos);
        }

        targetObj = mission.GetTargetIcon(targetName);

        // With no icon found, the flight ends at the world origin.
        pos = (targetObj != null ? targetObj.transform.position : Vector3.zero);
        worldPos.z = pos.z - 2f;
        sprite.transform.position = worldPos;

        var originScale = sprite.transform.localScale;

        var seq = new Sequence(new SequenceParms().OnComplete(() =>
        {
        }));

        // The curved path bends through a point 0.5 to 2 units to a random side and 1 to 2 units
        // below the start, then ends at the icon.
        var dt = Random.Range(0.5f, 2.0f);
        var dy = Random.Range(1.0f, 2.0f);
        bool left = (Random.Range(0, 2) == 0 ? true : false);
        if(!left)
        {
            dt = -dt;
        }

        var f1 = new Vector3[] { new Vector3(newPos.x + dt, newPos.y - dy, newPos.z), pos };
        var t = Random.Range(0.0f, 0.2f);
        var defaultTweenParms = new TweenParms().Prop("localScale", originScale * 1.2f).Ease(EaseType.EaseOutQuad);
        // All three tweens start after the same random delay of 0 to 0.2. The sprite goes back to
        // the pool when the path tween ends.
        seq.Insert(t, HOTween.To(sprite.transform, 0.3f, defaultTweenParms));
        defaultTweenParms = new TweenParms().Prop("position", new PlugVector3Path(f1, PathType.Curved)).Ease(EaseType.EaseInOutSine).OnComplete(() =>
        {
            BMPool.Abandon(sprite);
        });
        var time = Random.Range(0.9f, 1.1f);
        seq.Insert(t, HOTween.To(sprite.transform, time, defaultTweenParms));
        defaultTweenParms = new TweenParms().Prop("localScale", targetObj != null ? targetObj.scale * 2f : originScale).Ease(EaseType.EaseInQuad);
        seq.Insert(t, HOTween.To(sprite.transform, time, defaultTweenParms));
        seq.Play();

        var parentSeq = new Sequence(new SequenceParms().OnComplete(() => {
            if(onComplete!= null)
            {
                onComplete();
            }

            BMSoundHelper.Play("goal_get", false, 1f);
        }));
        // The outer wait of 1.3 equals the longest flight, a 0.2 delay plus a 1.1 path. So
        // onComplete and the goal sound come once any flight of the sprite has ended.
        parentSeq.AppendInterval(1.3f);
        parentSeq.Play();
    }

    /// <summary>
    /// Fills the buttons from the front with the unlocked items of this level's set, in set order,
    /// so locked items leave no gaps. Penguin levels take precedence over shaded ones. For example,
    /// on a shaded level with only Hammer and Magic Wand unlocked, button 0 becomes Hammer and
    /// button 1 Magic Wand, and the remaining buttons are hidden.
    /// </summary>
    public void ArrangeItemButtons()
    {
        // index
        int itemIndex = 0;

        GAME_ITEM[] items = etcModeItems;
        if (JMFUtils.GM.CurrentLevel.isPenguinGame)
        {
            items = penguinModeItems;
        }
        else if (JMFUtils.GM.CurrentLevel.isClearShadedGame)
        {
            items = shadedModeItems;
        }

        for (int index = 0; index < 5; index++)
        {
            switch (items[index])
            {
                case GAME_ITEM.HAMMER:

                    if (DataContainer<Data.Root>.Data.gameData.record.HammerUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.HAMMER;
                        itemIndex++;
                    }
                    break;

                case GAME_ITEM.HONEY_BRUSH:

                    if (DataContainer<Data.Root>.Data.gameData.record.HoneyBrushUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.HONEY_BRUSH;
                        itemIndex++;
                    }
                    break;

                case GAME_ITEM.HONEY_STICK:

                    if (DataContainer<Data.Root>.Data.gameData.record.HoneyStickUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.HONEY_STICK;
                        itemIndex++;
                    }
                    break;

                case GAME_ITEM.MAGIC_WAND:

                    if (DataContainer<Data.Root>.Data.gameData.record.MagicWandUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.MAGIC_WAND;
                        itemIndex++;
                    }
                    break;

                case GAME_ITEM.CHANGE_LOLLIPOP:

                    if (DataContainer<Data.Root>.Data.gameData.record.ChangeLollipopUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.CHANGE_LOLLIPOP;
                        itemIndex++;
                    }
                    break;

                case GAME_ITEM.MYSTIC_POWDER:

                    if (DataContainer<Data.Root>.Data.gameData.record.MysticPowderUnlocked)
                    {
                        itemButtons[itemIndex].itemType = GAME_ITEM.MYSTIC_POWDER;
                        itemIndex++;
                    }
                    break;
            }
        }

        // Buttons in use are activated and reset with false; the rest are deactivated and reset
        // with true.
        for (int i = 0, iend = itemButtons.Length; i < iend; ++i)
        {
            if (i < itemIndex)
            {
                itemButtons[i].gameObject.SetActive(true);
                itemButtons[i].Reset(false);
            }
            else
            {
                itemButtons[i].gameObject.SetActive(false);
                itemButtons[i].Reset(true);
            }
        }

        UpdateItems();
    }
}

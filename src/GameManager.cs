/*
 * Runs a 9×9 match-three board and is reachable from other code as JMFUtils.GM. Awake builds the
 * cells once, and Reset lays out a level and leaves it PENDING for StartGame. From then on a
 * coroutine asks the current pump object for its successor once per frame while the game is in
 * PLAY or BONUS. Swipes, item taps and frog jumps reach the board through DragFromHere, Update and
 * the relay click events; each becomes a HOTween-animated swap, merge, hammer use or jump that
 * flags boards for a match check. Score, moves, time and mission tallies are kept here and
 * reported through JMFRelay events, and IsClearedLevel and IsFailLevel test them.
 * ExecuteBonusTime, ExecuteFail and the shuffle give-up path finish a game through EndGame, after
 * which only ContinueGame or another Reset can restart it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Data;

public class GameManager : MonoBehaviour
{
    #region Constant
    /// <summary>
    /// Board size in cells. All 81 boards live in one list indexed y * WIDTH + x, and the level
    /// arrays read in SetupBoard hold one slot per cell in the same count.
    /// </summary>
    public const int WIDTH = 9;
    public const int HEIGHT = 9;
    #endregion

    #region Public delegates
    /// <summary>
    /// Raised by the ReadiedFrog setter with true while a frog is readied and false once it is
    /// cleared.
    /// </summary>
    public static Action<bool> OnEnableFrogJump;
    #endregion

    #region Public inspector members
    public DashBound bound;
    public PlayOverlayHandler playOverlayHandler;
    public GameObject pieceManager;
    public GameObject panelManager;
    public int matchScore = 30;
    public int shadedScore = 1060;
    /// <summary>
    /// Points added for each normal piece turned special during the bonus phase, shown through
    /// IncreaseScore with colour argument 6.
    /// </summary>
    public int bonusScore = 3000;
    /// <summary>
    /// Play time spent per bonus step in timer levels. With 1 and 5 seconds left, the bonus loop
    /// runs five steps.
    /// </summary>
    public int timesPerBonus = 1;
    /// <summary>
    /// Moves spent per bonus step in move levels, applied through the Moves setter so the remaining
    /// count is reported after each step.
    /// </summary>
    public int movesPerBonus = 1;
    /// <summary>
    /// Duration in seconds of each tween leg in Switch, SwapPiece and Merge. A swap that forms no
    /// match plays an out leg and a return leg, so 0.2 gives 0.4 seconds in total.
    /// </summary>
    public float switchSpeed = 0.2f;
    public float suggestionTimer = 5;
    public float gravity = 150.0f;		// Speed of gravity in matching block (px)
    public float startVelocity = 10;
    public float maxVelocity = 30;
    public float delayBeforeMatch = 0.1f;
    public float bounceDuration = 0.1f;
    [Range(0.0f, 1.0f)]
    public float sloshingRatio = 0.1f;
    [Range(0.0f, 1.0f)]
    public float bounceRatio = 0.05f;
    public bool useJellyBounce;
    [Range(0, 100)]
    public readonly int[] JewelMatchCounts = new int[6];
    /// <summary>
    /// Tally per special combination, indexed by SJ_COMBINE_TYPE and compared against
    /// Level.specialJewels.
    /// </summary>
    public readonly int[] SpecialMatchCounts = new int[14];
    /// <summary>
    /// Tally per treasure kind, raised by IncreaseTreasure and compared against Level.treasures.
    /// </summary>
    public readonly int[] TreasureCounts = new int[(int)TREASURE_TYPE.COUNT];
    /// <summary>
    /// Tally per blocker kind, raised by CollectBlocker and compared against Level.blockers.
    /// </summary>
    public readonly int[] BlockerCounts = new int[(int)BLOCKER_TYPE.MAX];
    /// <summary>
    /// Collected snow, chameleons and pies. Each goal compares its tally against the level's
    /// target, and Reset zeroes all three.
    /// </summary>
    public int SnowCount;
    public int ChameleonCount;
    public int PieMatchCount;
    #endregion

    #region Private members
    /// <summary>
    /// Single-instance guard for CoPump, set when the loop starts. Reset and ContinueGame clear it
    /// because EndGame's StopAllCoroutines ends the loop before the loop can clear the flag itself.
    /// </summary>
    bool enabledPump = false;

    bool isJumpingFrog;

    GameObject suggestedPiece;
    /// <summary>
    /// Piece objects currently pulsing as a move hint. Null means no hint is shown, and both
    /// SuggestPiece and StopSuggestPiece test for that.
    /// </summary>
    List<GameObject> suggestedPieces;

    Vector3 pieceOriginalSize;
    Vector3 pieceOriginalSizeFixed;

    /// <summary>
    /// Cells marked during a Mystic Powder drag, with the pooled effect for each at the same
    /// position in dragEffects. AddDragPoint caps the list at five.
    /// </summary>
    List<Point> dragPoints = new List<Point>();
    /// <summary>
    /// Up to two cells picked for the Change Lollipop, each with its effect at the same index in
    /// colorSwitcherEffects. Removing one entry means removing that index from both lists.
    /// </summary>
    List<Point> colorSwitcher = new List<Point>();
    List<BlockCrash> dragEffects = new List<BlockCrash>();
    List<BlockCrash> colorSwitcherEffects = new List<BlockCrash>();

    /// <summary>
    /// Colour sequence built by GetColorIndices. regenColors holds regenTotalCount entries, each
    /// colour repeated by its weight, and regenColorIndex is the next read position;
    /// GetRandomColorIndex advances it and wraps it to the start.
    /// </summary>
    int[] regenColors;
    int regenColorIndex;
    int regenTotalCount;
    #endregion

    #region Game data
    #region List
    /// <summary>
    /// Colours in play for the level, those with a nonzero weight in GetColorIndices. Each Reset
    /// replaces the list object with a new one.
    /// </summary>
    public List<int> colorIndices = new List<int>();
    /// <summary>
    /// The 81 boards in y * WIDTH + x order, created once in Awake and reused for every level.
    /// </summary>
    List<Board> boards = new List<Board>();
    /// <summary>
    /// Pooled markers placed under treasure goal cells. ClearTreasureGoal returns them to the pool.
    /// </summary>
    List<GameObject> triangles = new List<GameObject>();
    #endregion

    #region Dictionary
    /// <summary>
    /// Maps each OUT portal to its paired IN portal with the same PortalIndex. UpdatePortals
    /// rebuilds it after every layout.
    /// </summary>
    Dictionary<Board, Board> portalDict = new Dictionary<Board, Board>();
    /// <summary>
    /// Piece and panel definitions keyed by class name. InitTypeDictionary fills it once, and
    /// GetPanelType and GetPieceType read it.
    /// </summary>
    Dictionary<string, MonoBehaviour> typeDict = new Dictionary<string, MonoBehaviour>();
    /// <summary>
    /// Debug colour per board drawn by OnDrawGizmos, updated through OnChangeBoardState.
    /// </summary>
    Dictionary<Board, Color> gizmoDict = new Dictionary<Board, Color>();
    #endregion
    #endregion

    #region Pumps
    /// <summary>
    /// Current stage of the game loop. CoPump replaces it with Pump.Next() each frame in PLAY or
    /// BONUS; Reset, ContinueGame and DragFromHere also set it directly.
    /// </summary>
    GamePump pump;
    /// <summary>
    /// Set to true by OnPlayerMove. Nothing in this class sets it back to false.
    /// </summary>
    bool playMoved;

    /// <summary>
    /// One instance of each pump, reused across levels. Reset calls ResetPump on every one before a
    /// new level starts.
    /// </summary>
    public IdlePump idlePump = new IdlePump();
    public WaitStablePump waitStablePump = new WaitStablePump();
    public ShufflePump shufflePump = new ShufflePump();
    public DropPump dropPump = new DropPump();
    public MatchPump matchPump = new MatchPump();
    public PiePump piePump = new PiePump();
    public TimebombPump timebombPump = new TimebombPump();
    public SnowmanPump snowmanPump = new SnowmanPump();
    public ConveyorPump conveyorPump = new ConveyorPump();
    public ChameleonPump chameleonPump = new ChameleonPump();
    public PenguinJumpPump penguinJumpPump = new PenguinJumpPump();
    public PenguinSpawnPump penguinSpawnPump = new PenguinSpawnPump();
    public YetiPump yetiPump = new YetiPump();
    public ClearPump clearPump = new ClearPump();
    public FailPump failPump = new FailPump();
    public ColorChangerPump colorChangerPump = new ColorChangerPump();
    public SwitchPump switchPump = new SwitchPump();
    public GlazerPump glazerPump = new GlazerPump();
    public JamJarPump jamJarPump = new JamJarPump();

    public GamePump Pump
    {
        get { return pump; }
        set { pump = value; }
    }

    public bool PlayMoved
    {
        get { return playMoved; }
        set { playMoved = value; }
    }
    #endregion
    #region Properties

    /// <summary>
    /// Copied from BMTool.Seed on every Reset.
    /// </summary>
    public int Seed { get; private set; }
    public bool ExplodedBomb { get; set; }
    public int CountinueCount { get; set; }
    /// <summary>
    /// Reset and ContinueGame set this to -1.
    /// </summary>
    public int EscapedPenguinColor { get; set; }
    public int PenguinMatchCount { get; set; }
    /// <summary>
    /// Starts at 1 on Reset, and IncreaseCombo adds one per call.
    /// </summary>
    public int ComboCount { get; set; }
    /// <summary>
    /// Seconds counted by Timer, one per call. During the bonus phase CoBonusTime adds
    /// timesPerBonus per step until it reaches GivenTime.
    /// </summary>
    public float PlayTime { get; private set; }
    /// <summary>
    /// Added on top of the level's allowed moves and given time. AddExtraMoves, AddExtraTimes and
    /// the weekday quest rule in Reset raise them.
    /// </summary>
    public int ExtraMoves { get; private set; }
    public float ExtraTimes { get; private set; }
    public FAIL_REASON FailReason { get; private set; }
    public Level CurrentLevel { get; private set; }
    public PieceDefinition[] PieceTypes { get; private set; }
    public PanelDefinition[] PanelTypes { get; private set; }

    public GAMEOVER_REASON GameoverReason { get; private set; }
    public int ColorCount { get { return colorIndices.Count; } }
    public IEnumerable Boards { get { return boards; } }
    /// <summary>
    /// Delegates to the x,y indexer, so points off the board give null.
    /// </summary>
    public Board this[Point pt] { get { return this[pt.X, pt.Y]; } }

    /// <summary>
    /// Returns null rather than throwing for coordinates off the board, which lets neighbour walks
    /// stop at the edge. For example, (3,2) reads boards[2 * 9 + 3] = boards[21], matching the
    /// y-outer, x-inner order in which Awake created them.
    /// </summary>
    public Board this[int x, int y]
    {
        get
        {
            if (x >= 0 && x < WIDTH && y >= 0 && y < HEIGHT)
            {
                return boards[y * WIDTH + x];
            }

            return null;
        }
    }

    /// <summary>
    /// Flat index 0..80 in the same y * WIDTH + x order. Unlike the coordinate indexer, it asserts
    /// on a bad index instead of returning null.
    /// </summary>
    public Board this[int index]
    {
        get
        {
            Debugger.Assert(index >= 0 && index < boards.Count, "GameManager : Out of range of board index.");

            return boards[index];
        }
    }

    /// <summary>
    /// Cell size in world units, chosen from the main camera's aspect on each read. A 9:16 portrait
    /// screen (aspect 0.5625) gets 1.47, and a 3:4 one (0.75) gets 1.15. Awake places the cells
    /// with the value at that moment, while SetupBoard passes the current value to the bound.
    /// </summary>
    public float Size
    {
        get
        {
            return Camera.main.aspect > 0.7f ? 1.15f : 1.47f;
        }
    }

    public float GivenTime
    {
        // Level time plus purchased or awarded extras. IsOverTimeOrMove and the bonus loop compare
        // PlayTime against this sum.
        get { return CurrentLevel.givenTime + ExtraTimes; }
    }

    public int AllowedMoves
    {
        // Level moves plus extras. For example, 20 allowed plus 5 extra with 12 made leaves 13,
        // which is the value the Moves setter reports.
        get { return CurrentLevel.allowedMoves + ExtraMoves; }
    }

    public ReadOnlyCollection<int> ColorIndices
    {
        // A read-only wrapper over the current list. Because Reset replaces the list object, a
        // wrapper taken before a Reset still shows the old colours.
        get { return colorIndices.AsReadOnly(); }
    }

    /// <summary> 판에 남아있는 얼음 개수 </summary>
    public int ShadedCount
    {
        // A cell whose ShadedDurability is above -1 adds durability + 1, so durabilities 0 and 2
        // on two cells give 1 + 3 = 4, and -1 adds nothing. An ice goal in IsClearedLevel needs
        // this total to reach 0.
        get
        {
            int count = 0;

            for (int i = 0; i < boards.Count; i++)
            {
                if (this[i].ShadedDurability > -1)
                {
                    count += this[i].ShadedDurability + 1;
                }
            }

            return count;
        }
    }

    /// <summary> 판에 남아있는 케이크 개수 </summary>
    public int CakeCount
    {
        // Only cells whose panel definition is CakePanelA start a count. Each adds its own
        // durability plus that of the cells GetOtherCakes returns, so a cake spread over several
        // cells is counted once rather than once per cell.
        get
        {
            int count = 0;

            for (int i = 0; i < boards.Count; i++)
            {
                if (boards[i].PND is CakePanelA)
                {
                    count += boards[i].Panel.Durability;

                    List<Board> _cakes = (boards[i].PND as CakePanel).GetOtherCakes(boards[i].Panel);

                    for (int j = 0; j < _cakes.Count; j++)
                    {
                        count += _cakes[j].Panel.Durability;
                    }
                }
            }

            return count;
        }
    }

    /// <summary> 모든 블로커를 수집하였는지 여부(true : 모두 수집완료) </summary>
    public bool IsCollectedAllBlocker
    {
        // A blocker kind is done when its tally reaches its target. Kinds with a target of 0 are
        // skipped, so a level with no blocker targets reports true, and the first unfinished kind
        // ends the scan.
        get
        {
            Debugger.Assert(CurrentLevel != null, "GameManager.IsCollectedAllBlocker : Level is null.");

            bool isCollected = true;

            for (int i = 0, count = (int)BLOCKER_TYPE.MAX; i < count; i++)
            {
                if (CurrentLevel.blockers[i] > 0)
                {
                    int remainCount = CurrentLevel.blockers[i] - BlockerCounts[i];

                    if (remainCount > 0)
                    {
                        isCollected = false;
                        break;
                    }
                }
            }

            return isCollected;
        }
    }

    /// <summary> 모든 식재료를 수집하였는지 여부(true : 모두 수집완료) </summary>
    public bool IsCollectedAllIngredient
    {
        // Same rule per treasure kind: target minus tally must be 0 or less. Collections past the
        // target do not change the answer.
        get
        {
            Debugger.Assert(CurrentLevel != null, "GameManager.IsCollectedAllIngredient : Level is null.");

            bool isCollected = true;

            for (int i = 0, count = (int)TREASURE_TYPE.COUNT; i < count; i++)
            {
                if (CurrentLevel.treasures[i] > 0)
                {
                    int remainCount = CurrentLevel.treasures[i] - TreasureCounts[i];

                    if (remainCount > 0)
                    {
                        isCollected = false;
                        break;
                    }
                }
            }

            return isCollected;
        }
    }

    /// <summary> 모든 보석을 수집하였는지 여부(true : 모두 수집완료) </summary>
    public bool IsCollectedAllJewel
    {
        // Checks the six colour targets in numToGet. For example, a target of 10 with 9 collected
        // leaves 1 and returns false.
        get
        {
            Debugger.Assert(CurrentLevel != null, "GameManager.IsCollectedAllJewel : Level is null.");

            bool isCollected = true;

            for (int i = 0; i < 6; i++)
            {
                if (CurrentLevel.numToGet[i] > 0)
                {
                    int remainCount = CurrentLevel.numToGet[i] - JewelMatchCounts[i];

                    if (remainCount > 0)
                    {
                        isCollected = false;
                        break;
                    }
                }
            }

            return isCollected;
        }
    }

    /// <summary> 모든 특수보석을 수집하였는지 여부(true : 모두 수집완료) </summary>
    public bool IsCollectedAllSpecialJewel
    {
        // Walks as many entries as the level's specialJewels array holds, so that array must not
        // be longer than SpecialMatchCounts (14 slots).
        get
        {
            Debugger.Assert(CurrentLevel != null, "GameManager.IsCollectedAllSpecialJewel : Level is null.");

            bool isCollected = true;

            for (int i = 0; i < CurrentLevel.specialJewels.Length; i++)
            {
                if (CurrentLevel.specialJewels[i] > 0)
                {
                    int remainCount = CurrentLevel.specialJewels[i] - SpecialMatchCounts[i];

                    if (remainCount > 0)
                    {
                        isCollected = false;
                        break;
                    }
                }
            }

            return isCollected;
        }
    }

    public bool IsFinishDropAndMatch
    {
        // True only when every board is STABLE and none still has a pending match or drop check.
        // CoBonusTime and CoDestroyAllSpecialPiece poll it to wait for cascades to end.
        get
        {
            for (int i = 0; i < boards.Count; i++)
            {
                if (this[i].State != Board.STATE.STABLE)
                {
                    return false;
                }
                else if (this[i].IsNeedMatchCheck)
                {
                    return false;
                }
                else if (this[i].IsNeedDropCheck)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public bool IsAllBoardStable
    {
        // Looser than IsFinishDropAndMatch: only board states are checked and pending check flags
        // are ignored. CanMove relies on this test.
        get
        {
            for (int i = 0; i < boards.Count; i++)
            {
                if (this[i].State != Board.STATE.STABLE)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Counts cells whose panel can hold a piece but currently holds none.
    /// </summary>
    public int GetEmptyPieceCount()
    {
        int emptyCount = 0;

        for (int i = 0; i < boards.Count; i++)
        {
            if (this[i].Panel.IsFillable() && !this[i].IsFilled)
            {
                emptyCount += 1;
            }
        }

        return emptyCount;
    }


    #region Gettters & Setters
    public JMF_DIFFICULT Difficult
    {
        // Derived from the number of colours in play: 6 gives HARD, 5 gives NORMAL, and any
        // smaller count gives EASY.
        get
        {
            if (colorIndices.Count == 6)
                return JMF_DIFFICULT.HARD;
            else if (colorIndices.Count == 5)
                return JMF_DIFFICULT.NORMAL;
            else
                return JMF_DIFFICULT.EASY;
        }
    }


    public long Score
    {
        get { return score; }
        // Fires OnChangeScore only when the value actually changes, so assigning the same score
        // twice sends a single event.
        private set
        {
            if (score == value)
            {
                return;
            }

            score = value;
            JMFRelay.FireOnChangeScore(score);
        }
    }
    public int Moves
    {
        get { return moves; }
        // Reports the remaining moves only for move-limited levels. It reads CurrentLevel, which
        // is why Reset assigns the level before setting Moves to 0.
        private set
        {
            if (moves == value)
            {
                return;
            }

            moves = value;
            if (!CurrentLevel.isTimerGame)
            {
                JMFRelay.FireOnChangeRemainMove(AllowedMoves - moves);
            }
        }
    }
    public bool CanMove
    {
        // Also requires the PLAY state and all boards stable, so this can read false while the
        // stored flag is true.
        get
        {
            if (State != JMF_GAMESTATE.PLAY)
            {
                return false;
            }

            if (!IsAllBoardStable)
            {
                return false;
            }

            return canMove;
        }
        // Setting false also stops any move hint and restores the hinted pieces' scale.
        set
        {
            if (canMove == value)
            {
                return;
            }

            canMove = value;
            if (!canMove)
            {
                StopSuggestPiece();
            }
        }
    }
    public JMF_GAMESTATE State
    {
        get { return state; }
        // Logs every transition. Assigning the current value is ignored and not logged.
        set
        {
            if (state == value)
            {
                return;
            }

            Debug.Log(string.Format("STATE CHANGED : {0} => {1}", state, value));
            state = value;
        }
    }
    public bool IsStable
    {
        // True while the idle pump is current. OnClickPanel uses it so a frog jumps only when the
        // loop is idle.
        get { return Pump == idlePump; }
    }
    public int YetiHealth
    {
        get { return yetiHealth; }
        // Fires OnChangeYetiHealth only on a real change. SetupBoard sets it from the level each
        // layout.
        set
        {
            if (yetiHealth == value)
            {
                return;
            }

            yetiHealth = value;
            JMFRelay.FireOnChangeYetiHealth(yetiHealth);
        }
    }
    public GamePiece ReadiedFrog
    {
        get { return readiedFrog; }
        // Readying a frog blocks normal moves through CanMove, and clearing it allows them again.
        // JumpFrog clears it when the jump lands.
        set
        {
            readiedFrog = value;
            if (readiedFrog == null)
            {
                CanMove = true;
            }
            else
            {
                CanMove = false;
            }

            if (OnEnableFrogJump != null)
            {
                OnEnableFrogJump(readiedFrog != null);
            }
        }
    }

    #endregion


    long score;
    int moves;
    /// <summary>
    /// Starts false; StartGame, ContinueGame and Resume set it true.
    /// </summary>
    bool canMove = false;
    /// <summary>
    /// WAIT until the first Reset moves the game to PENDING.
    /// </summary>
    JMF_GAMESTATE state = JMF_GAMESTATE.WAIT;
    bool isStable;
    int yetiHealth;
    GamePiece readiedFrog;

    #endregion

    #region Functions

    /// <summary>
    /// Registers this instance as JMFUtils.GM, which AddDragPoint and ColorSwitcher also read. It
    /// then builds the board grid once for the lifetime of the object.
    /// </summary>
    void Awake()
    {
        Debugger.Assert(bound != null);

        JMFUtils.GM = this;
        // The component order on these two objects defines the indices stored in level data:
        // SetupBoard reads PieceTypes[level.pieces[i]], and it maps level.panels values into
        // PanelTypes through GetPanelTypeIndex.
        PieceTypes = pieceManager.GetComponents<PieceDefinition>();
        PanelTypes = panelManager.GetComponents<PanelDefinition>();
        InitTypeDictionary();

        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                // Centres the grid on the origin: x - 4.5 + 0.5 = x - 4, so columns 0..8 sit at
                // -4..4 cell widths before scaling by Size.
                Vector3 position = new Vector3(x - 4.5f + 0.5f, y - 4.5f + 0.5f, 0.0f);
                Board bd = new Board(this, new Point(x, y), position * Size);

                boards.Add(bd);
                gizmoDict.Add(bd, Color.blue);
            }
        }

        // Neighbours are linked in a second pass because every board must exist before any board
        // can refer to its neighbours.
        foreach (Board bd in boards)
        {
            bd.UpdateNeighbours();
        }
    }

    /// <summary>
    /// Draws each board as a wire cube in its debug colour, plus a red sphere while the board waits
    /// for a match check.
    /// </summary>
    void OnDrawGizmos()
    {
        foreach (Board bd in gizmoDict.Keys)
        {
            Gizmos.color = gizmoDict[bd];
            Gizmos.DrawWireCube(bd.Position, Vector3.one * (Size - 0.1f));

            if (bd.IsNeedMatchCheck)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(bd.Position, (Size - 0.1f) * 0.5f);
            }
        }
    }

    /// <summary>
    /// Handles board input for the equipped item by raycasting from Scene.SceneCamera. Branches are
    /// tested in order, so the tutorial variants, which need an object named TutorialOverlay, take
    /// precedence over the general lollipop and hammer branches.
    /// </summary>
    void Update()
    {
        if (playOverlayHandler.equipment == GAME_ITEM.MYSTIC_POWDER)
        {
            // A press starts a fresh powder selection, and a release hands the collected cells to
            // UseMysticPowder through EndDrag.
            if (Input.GetMouseButtonDown(0))
            {
                ResetDragPoints();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                EndDrag();
            }

            // Cells are collected on every frame the button is held, but not on the release frame,
            // so nothing is added after EndDrag has run.
            if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
            {
                Ray ray = Scene.SceneCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                bool hasBeenHit = Physics.Raycast(ray, out hit);

                if (hasBeenHit)
                {
                    GameObject go = hit.collider.gameObject;

                    ItemButton itemBtn = go.GetComponent<ItemButton>();

                    // Dragging onto the item button named CandyShovel cancels the selection and
                    // unequips the item.
                    if (itemBtn != null && itemBtn.gameObject.name == "CandyShovel")
                    {
                        ResetDragPoints();
                        playOverlayHandler.ResetToggleItem();
                        return;
                    }

                    PieceTracker pieceComp = go.GetComponent<PieceTracker>();

                    // A piece counts only if its object name passes IsAvailableMysticPowder and
                    // its board is stable. Otherwise a hit panel without a Creator component is
                    // accepted under the same name filter.
                    if (pieceComp != null && IsAvailableMysticPowder(go.name) && this[pieceComp.PT.X, pieceComp.PT.Y].IsStable)
                    {
                        AddDragPoint(pieceComp.PT);
                    }
                    else
                    {
                        Creator creator = go.GetComponent<Creator>();
                        PanelTracker panelComp = go.GetComponent<PanelTracker>();

                        if (panelComp != null && creator == null && IsAvailableMysticPowder(go.name))
                        {
                            AddDragPoint(panelComp.PT);
                        }
                    }
                }
            }
        }
        else if (playOverlayHandler.equipment == GAME_ITEM.CHANGE_LOLLIPOP && GameObject.Find("TutorialOverlay") != null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Scene.SceneCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                bool hasBeenHit = Physics.Raycast(ray, out hit);

                if (hasBeenHit)
                {
                    GameObject go = hit.collider.gameObject;
                    PieceTracker pieceComp = go.GetComponent<PieceTracker>();


                    if (pieceComp != null)
                    {

                        // During the tutorial only (3,8) is accepted as the first pick and only
                        // (3,1) as the second.
                        if (colorSwitcher.Count == 0 && pieceComp.PT == new Point(3, 8))
                        {

                            ColorSwitcher(pieceComp.PT);

                        }
                        else if (colorSwitcher.Count > 0 && pieceComp.PT == new Point(3, 1))
                        {

                            ColorSwitcher(pieceComp.PT);
                        }

                    }
                }
            }


        }
        else if (playOverlayHandler.equipment == GAME_ITEM.CHANGE_LOLLIPOP)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Scene.SceneCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                bool hasBeenHit = Physics.Raycast(ray, out hit);

                if (hasBeenHit)
                {
                    GameObject go = hit.collider.gameObject;
                    PieceTracker pieceComp = go.GetComponent<PieceTracker>();

                    if (pieceComp != null)
                    {
                        // Each tap toggles a cell in the lollipop selection, and the second
                        // distinct cell triggers the swap.
                        ColorSwitcher(pieceComp.PT);
                    }

                }
            }

        }
        else if (playOverlayHandler.equipment == GAME_ITEM.HAMMER && GameObject.Find("TutorialOverlay") != null)
        {

            if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
            {
                Ray ray = Scene.SceneCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                bool hasBeenHit = Physics.Raycast(ray, out hit);

                if (hasBeenHit)
                {
                    GameObject go = hit.collider.gameObject;
                    PieceTracker pieceComp = go.GetComponent<PieceTracker>();

                    if (pieceComp != null)
                    {
                        // The tutorial hammer acts only on (4,0), and it acts on every held frame
                        // that hits that cell.
                        if (pieceComp.PT == new Point(4, 0))
                        {
                            playOverlayHandler.UseHammer(pieceComp.PT);
                            playOverlayHandler.ResetToggleItem();
                        }
                    }

                }
            }

        }
        else if (playOverlayHandler.equipment == GAME_ITEM.HAMMER)
        {

            if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
            {
                Ray ray = Scene.SceneCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                bool hasBeenHit = Physics.Raycast(ray, out hit);

                if (hasBeenHit)
                {
                    GameObject go = hit.collider.gameObject;

                    PieceTracker pieceComp = go.GetComponent<PieceTracker>();

                    // The general hammer uses the same name filter and stability test as the
                    // powder, striking a piece or a creator-free panel and then unequipping.
                    if (pieceComp != null && IsAvailableMysticPowder(go.name) && this[pieceComp.PT.X, pieceComp.PT.Y].IsStable)
                    {
                        playOverlayHandler.UseHammer(pieceComp.PT);
                        playOverlayHandler.ResetToggleItem();
                    }
                    else
                    {
                        Creator creator = go.GetComponent<Creator>();
                        PanelTracker panelComp = go.GetComponent<PanelTracker>();

                        if (panelComp != null && creator == null && IsAvailableMysticPowder(go.name))
                        {
                            playOverlayHandler.UseHammer(panelComp.PT);
                            playOverlayHandler.ResetToggleItem();
                        }
                    }

                }
            }

        }

    }

    /// <summary>
    /// Rejects the listed object names and accepts every other name. Names are compared in upper
    /// case, so "JamJar" and "JAMJAR" are both rejected. Both the powder and the hammer use this
    /// filter.
    /// </summary>
    private bool IsAvailableMysticPowder(string objName)
    {
        objName = objName.ToUpper();

        if (objName == "ICEPOP")
            return false;

        if (objName == "ICECREAMCONE")
            return false;

        if (objName == "COLLECTPENGUIN")
            return false;

        if (objName == "COLLECT04")
            return false;

        if (objName == "COLLECT05")
            return false;

        if (objName == "YETICAVE")
            return false;

        if (objName == "SNOWMANFACTORY")
            return false;

        if (objName == "COLORPIE5")
            return false;

        if (objName == "COLORPIE6")
            return false;

        if (objName == "EMPTYPANEL")
            return false;

        if (objName == "SUGARCOOKIE")
            return false;

		if (objName == "JAMJAR")
			return false;

        return true;
    }

    void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so a disabled manager receives no
        // click events.
        JMFRelay.OnClickPanel += OnClickPanel;
        JMFRelay.OnClickPiece += OnClickPiece;
    }
    void OnDisable()
    {
        JMFRelay.OnClickPanel -= OnClickPanel;
        JMFRelay.OnClickPiece -= OnClickPiece;
    }

    // A tap on a piece is a tap on its cell (for the tools and a readied frog's jump), and goes to its
    // kind (a full frog readies itself; tapped again, it is no longer readied).
    void OnClickPiece(Point pt)
    {
        bool tappedReadiedFrog = ReadiedFrog != null && this[pt].Piece == ReadiedFrog;
        if (!tappedReadiedFrog)
            JMFRelay.FireOnClickPanel(pt);
        if (this[pt].IsFilled && (ReadiedFrog == null || tappedReadiedFrog))
            this[pt].PD.ClickPiece(this[pt].Piece);
    }

    /// <summary>
    /// Prepares a level without starting it. Counters and mission tallies return to zero, the board
    /// is laid out, every pump is reset, and the state ends at PENDING with the drop pump current,
    /// which StartGame expects. Passing forScreenShot leaves running coroutines alone.
    /// </summary>
    public void Reset(Level level, bool forScreenShot = false)
    {
        if (!forScreenShot)
        {
            StopAllCoroutines();
        }

        // CurrentLevel must be set first, because GetColorIndices, the Moves setter and SetupBoard
        // all read it.
        CurrentLevel = level;
        // Builds the colour list and the regen sequence that the GetRandomColorIndex calls in
        // SetupBoard consume.
        colorIndices = GetColorIndices();
        Score = 0;
        Moves = 0;
        ExtraMoves = 0;

        // In the weekday quest scene, more than 3 recorded fails grant 5 moves before play starts.
        if (Scene.CurrentSceneName() == "WeekdaysQuestPlayScene" && QuestHelper.GetWeekdaysQuestFailCount() > 3)
        {
            ExtraMoves = 5;
        }

        ExtraTimes = 0;
        PlayTime = 0;
        ComboCount = 1;
        CanMove = false;
        Seed = BMTool.Seed;
        // Cleared so the CoPump started by StartGame is not refused by its single-instance guard.
        enabledPump = false;

        for (int i = 0; i < TreasureCounts.Length; i++)
        {
            TreasureCounts[i] = 0;
        }

        for (int i = 0; i < JewelMatchCounts.Length; i++)
        {
            JewelMatchCounts[i] = 0;
        }

        for (int i = 0; i < SpecialMatchCounts.Length; i++)
        {
            SpecialMatchCounts[i] = 0;
        }

        for (int i = 0; i < BlockerCounts.Length; i++)
        {
            BlockerCounts[i] = 0;
        }

        SnowCount = 0;
        ChameleonCount = 0;
        PieMatchCount = 0;
        ExplodedBomb = false;
        EscapedPenguinColor = -1;
        PenguinMatchCount = 0;
        // Cleared before SetupBoard, which sets it again if the new level contains a
        // CreatorSpiralPanel.
        GetPieceType<SpiralSnowPiece>().HasCreatorSpiralPanel = false;
        SetupBoard(CurrentLevel);
        idlePump.ResetPump();
        waitStablePump.ResetPump();
        shufflePump.ResetPump();
        dropPump.ResetPump();
        matchPump.ResetPump();
        piePump.ResetPump();
        timebombPump.ResetPump();
        snowmanPump.ResetPump();
        conveyorPump.ResetPump();
        chameleonPump.ResetPump();
        penguinJumpPump.ResetPump();
        penguinSpawnPump.ResetPump();
        yetiPump.ResetPump();
        clearPump.ResetPump();
        failPump.ResetPump();
        colorChangerPump.ResetPump();
        switchPump.ResetPump();
        glazerPump.ResetPump();
        jamJarPump.ResetPump();

        // Fired after layout and pump resets, so listeners see the new board.
        JMFRelay.FireOnGameReady();
        // With the drop pump current, the first pump step after StartGame begins with it.
        Pump = dropPump;
        State = JMF_GAMESTATE.PENDING;
    }
    /// <summary>
    /// Must follow Reset, which the assert checks through the PENDING state. It starts the pump
    /// loop and, for timer levels, a repeating Timer whose first tick comes after one second, then
    /// enters PLAY and allows moves.
    /// </summary>
    public void StartGame()
    {
        Debugger.Assert(State == JMF_GAMESTATE.PENDING, "GameManager.StartGame : State is not 'PENDING'.");

        StartCoroutine(CoPump());

        if (CurrentLevel.isTimerGame)
        {
            InvokeRepeating("Timer", 1.0f, 1.0f);
        }

        JMFRelay.FireOnGameStart();
        State = JMF_GAMESTATE.PLAY;
        CanMove = true;
    }
    /// <summary>
    /// Stops every coroutine on this object, including the pump loop and any bonus or shuffle
    /// coroutine, and cancels Timer before marking the game OVER.
    /// </summary>
    public void EndGame(GAMEOVER_REASON reason)
    {
        UnityEngine.Debug.Log("Game Over !!!");

        CanMove = false;
        StopAllCoroutines();
        CancelInvoke("Timer");

        GameoverReason = reason;
        State = JMF_GAMESTATE.OVER;


    }
    /// <summary>
    /// Adds the OnGameOver event with the win flag, the star grade and the score cast to int.
    /// </summary>
    void EndGame(GAMEOVER_REASON reason, bool isWin, int grade)
    {
        EndGame(reason);
        JMFRelay.FireOnGameOver(isWin, grade, (int)Score);
    }
    /// <summary>
    /// Returns one name, for the first goal flag found in the fixed order below. A level with both
    /// the ice and timer flags gives ICE, and a level with no flag gives MOVE.
    /// </summary>
    string GetModeName()
    {
        string modeName = string.Empty;

        if (CurrentLevel.isClearShadedGame)
            modeName += "ICE";
        else if (CurrentLevel.isClearChocolateGame)
            modeName += "SNOWMAN";
        else if (CurrentLevel.isClearBlockerGame)
            modeName += "BLOCKER";
        else if (CurrentLevel.isClearCageGame)
            modeName += "CAGE";
        else if (CurrentLevel.isClearSnowGame)
            modeName += "SNOW";
        else if (CurrentLevel.isClearIcingGame)
            modeName += "ICING";
        else if (CurrentLevel.isClearTimeBombGame)
            modeName += "TIMEBOMB";
        else if (CurrentLevel.isClearMysteryGame)
            modeName += "MYSTERY";
        else if (CurrentLevel.isGetTypesGame)
            modeName += "JEWEL";
        else if (CurrentLevel.isTreasureGame)
            modeName += "INGREDIENT";
        else if (CurrentLevel.isSpecialJewelGame)
            modeName += "SPECIAL_JEWEL";
        else if (CurrentLevel.isPenguinGame)
            modeName += "PENGUIN";
        else if (CurrentLevel.isYetiGame)
            modeName += "YETI";
        else if (CurrentLevel.isClearCakeGame)
            modeName += "CAKE";
        else if (CurrentLevel.isClearChameleonGame)
            modeName += "CHAMELEON";
        else if (CurrentLevel.isClearPieGame)
            modeName += "PIE";
        else if (CurrentLevel.isTimerGame)
            modeName += "TIMER";
        else
            modeName += "MOVE";

        return modeName;
    }

    /// <summary>
    /// Resumes after game over. The bomb and escaped-penguin flags are cleared, any start items
    /// still equipped are placed again, Timer restarts for timer levels, and a new pump loop starts
    /// from the drop pump in PLAY.
    /// </summary>
    public void ContinueGame()
    {
        Debugger.Assert(State == JMF_GAMESTATE.OVER, "GameManager.ContinueGame : State is not 'OVER'.");

        enabledPump = false;
        ExplodedBomb = false;
        EscapedPenguinColor = -1;

        if (CurrentLevel.isTimerGame)
        {
            InvokeRepeating("Timer", 1.0f, 1.0f);
        }

        // Called without a fixedDict, so any plain NormalPiece cell can receive a boost.
        AllocateStartItems();
        Pump = dropPump;
        State = JMF_GAMESTATE.PLAY;
        CanMove = true;

        StartCoroutine(CoPump());
    }



    /// <summary>
    /// PAUSE stops Timer from counting and the pump loop from advancing, and CanMove reads false.
    /// </summary>
    public void Pause()
    {
        State = JMF_GAMESTATE.PAUSE;
        CanMove = false;
    }
    /// <summary>
    /// Sets PLAY whatever state Pause replaced.
    /// </summary>
    public void Resume()
    {
        State = JMF_GAMESTATE.PLAY;
        CanMove = true;
    }

    /// <summary>
    /// Entry point for a swipe from pt1 to pt2. It returns early unless the idle pump is current,
    /// moves are allowed, a move remains in move levels, neither the lollipop nor the powder is
    /// equipped, and pt2 lies inside the 9×9 grid.
    /// </summary>
    public void DragFromHere(Point pt1, Point pt2)
    {
        if (Pump != idlePump)
        {
            return;
        }

        if (!CanMove)
        {
            return;
        }

        if (!CurrentLevel.isTimerGame && Moves >= AllowedMoves)
        {
            return;
        }

        if (string.Equals(playOverlayHandler.equipment, GAME_ITEM.CHANGE_LOLLIPOP))
            return;

        if (string.Equals(playOverlayHandler.equipment, GAME_ITEM.MYSTIC_POWDER))
            return;

        if (pt2.X < 0 || pt2.X >= 9)
        {
            return;
        }

        if (pt2.Y < 0 || pt2.Y >= 9)
        {
            return;
        }

            Board bdA = this[pt1];
            Board bdB = this[pt2];

            // Both cells must hold a stable piece on a switchable panel.
            if (!bdA.IsFilled || !bdB.IsFilled)
            {
                return;
            }

            if (!bdA.IsStable || !bdB.IsStable)
            {
                return;
            }

            if (!bdA.Panel.IsSwitchable() || !bdB.Panel.IsSwitchable())
            {
                return;
            }

            // Any pulsing hint is stopped and its pieces rescaled before the pieces start moving.
            StopSuggestPiece();

            // A's definition is asked first whether it combines with B, then B's with A, and the
            // first yes decides whose PerformCombinationPower runs. Its return value becomes
            // waitStablePump's minimum wait, and that pump becomes current once the merge
            // animation ends.
            if (bdA.PD.IsCombinable(bdA.Piece, bdB.Piece))
            {
                Merge(bdA, bdB, () =>
                {
                    waitStablePump.MinWaitTime = bdA.PD.PerformCombinationPower(bdA, bdB, bdA.Piece, bdB.Piece);

                    Pump = waitStablePump;
                });
            }
            else if (bdB.PD.IsCombinable(bdB.Piece, bdA.Piece))
            {
                Merge(bdA, bdB, () =>
                {
                    waitStablePump.MinWaitTime = bdB.PD.PerformCombinationPower(bdA, bdB, bdB.Piece, bdA.Piece);

                    Pump = waitStablePump;
                });
                
            } 
            else
            {
                // Otherwise a plain swap, which bounces back when neither piece would form a
                // match.
                Switch(bdA, bdB);
            }

            // The swipe effects point along the swipe. For pt1 (3,4) to pt2 (3,5), X is shared and
            // pt1.Y is smaller, so A shows UP and B shows DOWN. Pairs that share neither
            // coordinate show no effect.
            if (pt1.X == pt2.X)
            {
                BlockCrash p1 = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                p1.ShowEffectSwipe(bdA.Position, pt1.Y > pt2.Y ? JMF_DIRECTION.DOWN : JMF_DIRECTION.UP);


                BlockCrash p2 = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                p2.ShowEffectSwipe(bdB.Position, pt1.Y > pt2.Y ? JMF_DIRECTION.UP : JMF_DIRECTION.DOWN);
            }
            else if (pt1.Y == pt2.Y)
            {
                BlockCrash p1 = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                p1.ShowEffectSwipe(bdA.Position, pt1.X > pt2.X ? JMF_DIRECTION.LEFT : JMF_DIRECTION.RIGHT);

                BlockCrash p2 = BMPool.GetItem<BlockCrash>("BlockCrash", null);
                p2.ShowEffectSwipe(bdB.Position, pt1.X > pt2.X ? JMF_DIRECTION.RIGHT : JMF_DIRECTION.LEFT);
            }            
    }

    /// <summary>
    /// Looks up the shared definition by class name. T must be the exact registered class; if the
    /// stored object is not a T, the as cast yields null.
    /// </summary>
    public T GetPanelType<T>() where T : PanelDefinition
    {
        System.Type _type = typeof(T);

        Debugger.Assert(typeDict.ContainsKey(_type.Name));

        return typeDict[_type.Name] as T;
    }

    public T GetPieceType<T>() where T : PieceDefinition
    {
        System.Type _type = typeof(T);

        Debugger.Assert(typeDict.ContainsKey(_type.Name));

        return typeDict[_type.Name] as T;
    }

    public void IncreaseScore(int num, Point pt, int colorIndex)
    {
        // Converts the cell to its local position so the popup appears over it.
        IncreaseScore(num, this[pt].LocalPosition, colorIndex);
    }
    /// <summary>
    /// Adds to Score, firing the change event, and shows a pooled BlockPoint at the position in
    /// this object's local space with z forced to -10.
    /// </summary>
    public void IncreaseScore(int num, Vector3 pos, int colorIndex)
    {
        Score += num;

        pos.z = -10.0f;

        BlockPoint p = BMPool.GetItem<BlockPoint>("BlockPoint", transform);
        p.transform.localPosition = pos;
        p.ShowPoint(colorIndex, num);
    }

    public void QuestPoint(int num, Point pt)
    {
        StartCoroutine(QuestPoint(num, this[pt].LocalPosition));
    }

    /// <summary>
    /// Waits 0.4 seconds, then shows the pooled quest popup at the cell.
    /// </summary>
    private IEnumerator QuestPoint(int num, Vector3 pos)
    {
        yield return new WaitForSeconds(0.4f);

        pos.z = -10.0f;

        BlockPoint p = BMPool.GetItem<BlockPoint>("BlockPoint", transform);
        p.transform.localPosition = pos;
        p.ShowQuestPoint(7, num, "{0}");
    }

    #region Missions
    /// <summary>
    /// Counts only in blocker-clear levels. The tally rises on every call, but the events and
    /// flying icon happen only while the remainder is 0 or more. With a target of 4, the fourth
    /// collection reports 0 and the fifth shows nothing.
    /// </summary>
    public void CollectBlocker(GameObject go, PieceDefinition _pd, Point _pt)
    {
        if (!CurrentLevel.isClearBlockerGame)
        {
            return;
        }

        Board bd = this[_pt];

        // _pd must be a BlockerPiece; otherwise the as cast gives null and reading Type throws.
        BLOCKER_TYPE type = (_pd as BlockerPiece).Type;
        int typeIndex = (int)type;
        int remainCount = 0;

        BlockerCounts[typeIndex]++;
        remainCount = CurrentLevel.blockers[typeIndex] - BlockerCounts[typeIndex];

        if (remainCount >= 0)
        {
            JMFRelay.FireOnCollectBlocker(type, remainCount);
            AnimateGainBlocker(go, bd, _pd, type, remainCount);
        }
    }

    /// <summary>
    /// Flies a pooled sprite of the piece's mold from the board to the overlay. The display event
    /// fires only when that flight ends, after the immediate FireOnCollectBlocker.
    /// </summary>
    private void AnimateGainBlocker(GameObject go, Board bd, PieceDefinition pd, BLOCKER_TYPE tt, int remainCount)
    {
        SpriteRenderer renderer = BMPool.GetItem<SpriteRenderer>("GainedMissionItem", null);
        renderer.sprite = pd.GetMold(bd.ColorIndex).GetComponent<SpriteRenderer>().sprite;
        renderer.transform.position = bd.Position;
        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, pd.GetMold(bd.ColorIndex).name };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnCollectBlockerForDisplay(tt, remainCount);
        });
    }

    /// <summary> 식재료 수집 </summary>
    public bool CollectTreasure()
    {
        // treasureGoal holds x,y pairs, so {3,0,5,0} names cells (3,0) and (5,0). A treasure piece
        // on any goal cell is removed but tallied only in treasure levels. The result tells
        // whether anything was removed.
        if (CurrentLevel.treasureGoal == null)
        {
            return false;
        }

        bool isCollectTreasure = false;

        for (int i = 0; i < CurrentLevel.treasureGoal.Length; i += 2)
        {
            Point pt = new Point(CurrentLevel.treasureGoal[i], CurrentLevel.treasureGoal[i + 1]);
            Board bd = this[pt];

            if (!bd.IsFilled)
            {
                continue;
            }

            if (!(bd.PD is TreasurePiece))
            {
                continue;
            }

            isCollectTreasure = true;

            if (CurrentLevel.isTreasureGame)
            {
                IncreaseTreasure(bd, (bd.PD as TreasurePiece).Type);
            }

            bd.RemovePiece(false);
        }

        return isCollectTreasure;
    }

    /// <summary>
    /// Raises the tally for the kind, then reports and animates only while the remainder is 0 or
    /// more.
    /// </summary>
    public void IncreaseTreasure(Board bd, TREASURE_TYPE tt)
    {
        int remainCount = 0;
        int index = (int)tt;

        TreasureCounts[index]++;
        remainCount = CurrentLevel.treasures[index] - TreasureCounts[index];

        if (remainCount >= 0)
        {
            JMFRelay.FireOnCollectTreasure(tt, remainCount);
            AnimateGainTreasure(bd, tt, remainCount);
        }
    }

    /// <summary>
    /// Uses the board's current piece mold for the flying sprite, so it must run before the piece
    /// is removed, as CollectTreasure does.
    /// </summary>
    private void AnimateGainTreasure(Board bd, TREASURE_TYPE tt, int remainCount)
    {
        SpriteRenderer renderer = BMPool.GetItem<SpriteRenderer>("GainedMissionItem", null);
        renderer.sprite = bd.PD.GetMold(bd.ColorIndex).GetComponent<SpriteRenderer>().sprite;
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, bd.PD.GetMold(bd.ColorIndex).name };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnCollectTreasureForDisplay(tt, remainCount);
        });
    }

    /// <summary> 보석 수집 </summary>
    public void CollectJewel(Board bd, PieceDefinition pd, int colorIndex)
    {
        // colorIndex must be 0..5. With a target of 10, the tenth call reports 0 and animates; the
        // eleventh gives -1 and returns early, though the tally still rises.
        JewelMatchCounts[colorIndex]++;

        int remainCount = CurrentLevel.numToGet[colorIndex] - JewelMatchCounts[colorIndex];

        if (remainCount < 0)
        {
            return;
        }

        SpriteRenderer renderer = BMPool.GetItem<SpriteRenderer>("GainedMissionItem", null);
        renderer.sprite = pd.GetMold(colorIndex).GetComponent<SpriteRenderer>().sprite;
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "JEWEL_" + colorIndex };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnCollectJewel(colorIndex, remainCount);
        });
    }

    /// <summary>
    /// Indexes by combine type and takes the icon name from MissionHelper. Past the target, the
    /// tally rises but nothing is shown.
    /// </summary>
    public void CollectSpecialJewel(Board bd, PieceDefinition pd, SJ_COMBINE_TYPE combineType)
    {
        int index = (int)combineType;

        SpecialMatchCounts[index]++;

        int remainCount = CurrentLevel.specialJewels[index] - SpecialMatchCounts[index];

        if (remainCount < 0)
        {
            return;
        }

        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = MissionHelper.GetSpecialJewelSpriteName(combineType);
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "SPECIAL_JEWEL_" + combineType.ToString() };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnCollectSpecialJewel(combineType, remainCount);
        });
    }

    /// <summary> 눈송이 수집 </summary>
    public void CollectSnow(Vector3 pos)
    {
        // Each flake raises the tally. The icon flies from the given world position and reports
        // the remainder when it lands.
        SnowCount += 1;

        int remainCount = CurrentLevel.numberOfSnow - SnowCount;

        if (remainCount < 0)
        {
            return;
        }

        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = GetSpriteName("Snow");
        renderer.transform.position = pos;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "Snow" };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnChangeRemainSnow(remainCount);
        });
    }

    /// <summary>
    /// Raises the chameleon tally. The icon flight and remainder event happen only until the target
    /// is reached.
    /// </summary>
    public void CollectChameleon(Board bd)
    {
        ChameleonCount += 1;

        int remainCount = CurrentLevel.numberOfChameleon - ChameleonCount;

        if (remainCount < 0)
        {
            return;
        }

        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = "icon_goal_ch";
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "CHAMELEON" };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnChangeRemainChameleon(remainCount);
        });
    }

    /// <summary> 아이스크림 파이 수집 </summary>
    public void CollectPie(Board bd)
    {
        // The pie icon name ends in the colour count, so five colours give "icon_goal_colorpie5".
        // The assert expects at least five colours.
        PieMatchCount += 1;

        int remainCount = CurrentLevel.numberOfPie - PieMatchCount;

        if (remainCount < 0)
        {
            return;
        }

        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);

        Debugger.Assert(colorIndices.Count >= 5, "colorpie error - lv : " + CurrentLevel.GlobalIndex);

        renderer.spriteName = "icon_goal_colorpie" + colorIndices.Count;
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "PIE" };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnChangeRemainPie(remainCount);
        });
    }

    /// <summary>
    /// type selects the sprite through GetSpriteName and is also passed to the overlay as the item
    /// key. callback runs when the flight ends.
    /// </summary>
    public void AnimateGainETC(BoardPanel bp, string type, Action callback = null)
    {
        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = GetSpriteName(type);
        renderer.transform.position = bp.Owner.Position;
        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, type };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Same flight as AnimateGainETC but with a fixed sprite name.
    /// </summary>
    public void AnimateGainIcing(BoardPanel bp, string type, Action callback = null)
    {
        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = "icon_goal_gum";
        renderer.transform.position = bp.Owner.Position;
        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, type }; 

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

	/// <summary>
	/// Maps "Snow", "Cage" and "Cake" to sprite names; any other type leaves the name empty.
	/// </summary>
	private string GetSpriteName(string type)
	{
		string spriteName = string.Empty;
		
		switch(type)
		{
			case "Snow":
			{
				spriteName = "obstacle_snow_01";
				break;
			}
			case "Cage":
			{
				spriteName = "wire_cage";
				break;
			}
			case "Cake":
			{
                spriteName = "icon_goal_icecreamcake";
                break;
			}
		}

		return spriteName;
	}

	#endregion

    /// <summary>
    /// Reads the next colour from the regen sequence, wrapping to the start, and repeats while the
    /// value equals except. Skipped entries are still consumed. During BONUS a pick from
    /// BMTool.Rand(0, 6) replaces the sequence.
    /// </summary>
    public int GetRandomColorIndex(int except = -1)
    {
        if (regenColorIndex >= regenTotalCount)
        {
            regenColorIndex = 0;
        }

        int colorIndex = -1;

        do
        {
            if (State == JMF_GAMESTATE.BONUS)
            {
                colorIndex = BMTool.Rand(0, 6);
            }
            else
            {
                colorIndex = regenColors[regenColorIndex++];
            }

            if (regenColorIndex >= regenTotalCount)
            {
                regenColorIndex = 0;
            }
        } while (colorIndex == except);

        return colorIndex;
    }

    /// <summary>
    /// Visits cells in random order and takes the colour of the first filled cell with a matchable
    /// piece; the callback returns false once it has one. With no such cell the result stays 0.
    /// </summary>
    public int GetExistColorIndex()
    {
        int colorIndex = 0;

        BMTool.ExecuteForEachRandomIndex(0, boards.Count - 1, (index) =>
        {
            if (!this[index].IsFilled)
            {
                return true;
            }

            if (!this[index].PD.isMatchable)
            {
                return true;
            }

            colorIndex = this[index].Piece.ColorIndex;
            return false;
        });

        return colorIndex;
    }

    /// <summary> 포탈 쌍의 반대편에 있는 포탈을 얻는다. </summary>
    public Board GetPortalOfTheOtherSide(Board bd)
    {
        Debugger.Assert(bd.IsPortal, CurrentLevel.GlobalIndex + " level GameManager.GetPortalOfTheOtherSide : Board is not portal.");
        Debugger.Assert(portalDict.ContainsKey(bd) || portalDict.ContainsValue(bd), CurrentLevel.GlobalIndex + " level GameManager.GetPortalOfTheOtherSide : Can not find pair portal.");

        if (portalDict.ContainsKey(bd))
        {
            return portalDict[bd];
        }

        foreach (Board key in portalDict.Keys)
        {
            if (portalDict[key] == bd)
            {
                return key;
            }
        }

        return null;
    }

    /// <summary> 해당 타입의 피스가 판에 몇 개 있는지 체크 </summary>
    public List<GamePiece> GetPieces<T>()
    {
        List<GamePiece> pieces = new List<GamePiece>();

        for (int i = 0; i < boards.Count; i++)
        {
            if (!this[i].IsFilled)
            {
                continue;
            }

            if (!(this[i].PD is T))
            {
                continue;
            }

            pieces.Add(this[i].Piece);
        }

        return pieces;
    }

    /// <summary> 판에 놓여있는 TimeBomb들이 터졌는지 체크 </summary>
    public bool DidGameOverByTimeBomb()
    {
        List<GamePiece> pieces = GetPieces<TimeBombPiece>();

        for (int i = 0; i < pieces.Count; i++)
        {
            TimeBomb tb = pieces[i].GO.GetComponent<TimeBomb>();

            if (tb.FallBackTime <= 0)
            {
                return true;
            }
        }

        return false;
    }

    #region Start items
    /// <summary>
    /// Pre-game boosts in fixed slots: 0 rainbow, 1 extra move, 2 bomb lollipop. They are static,
    /// so they belong to no instance and stay set until AllocateStartItems clears them.
    /// </summary>
    static bool[] startItems = new bool[3];

    public static void EquipItems(BOOST_ITEM_TYPE itemType, bool equipment)
    {
        switch (itemType)
        {
            case BOOST_ITEM_TYPE.RAINBOW:
                startItems[0] = equipment;
                break;
            case BOOST_ITEM_TYPE.EXTRA_MOVE:
                startItems[1] = equipment;
                break;
            case BOOST_ITEM_TYPE.BOMB_LOLLIPOP:
                startItems[2] = equipment;
                break;

        }
    }

    /// <summary>
    /// Sets all three slots at once, in the same slot order.
    /// </summary>
    public static void EquipItems(bool rainbow, bool move, bool bomb)
    {
        startItems[0] = rainbow;
        startItems[1] = move;
        startItems[2] = bomb;
    }

    /// <summary>
    /// Flies the penguin goal icon from the piece's cell and reports the remainder when it lands.
    /// </summary>
    public void AnimateGainPenguin(GamePiece gp, int remainCount)
    {
        tk2dSprite renderer = BMPool.GetItem<tk2dSprite>("GainedMissionItem2", null);
        renderer.spriteName = "icon_goal_marsh";
        renderer.transform.position = gp.Owner.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "Penguin" };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnChangeRemainPenguinForDisplay(remainCount);
        });
    }

    /// <summary>
    /// Flies a pooled ice sprite from the board, then asks the display to refresh the remaining
    /// ice.
    /// </summary>
    public void AnimateGainShaded(Board bd)
    {
        SpriteRenderer renderer = BMPool.GetItem<SpriteRenderer>("Shaded1", null);
        renderer.transform.position = bd.Position;

        JMFUtils.autoScale(renderer.gameObject);

        object[] args = new object[] { renderer.gameObject, "Shaded" };

        playOverlayHandler.AnimateGainMissionItem(args, () =>
        {
            JMFRelay.FireOnChangeRemainShadeForDisplay();
        });
    }

    /// <summary>
    /// Fires the new remainder directly because ExtraMoves has no notifying setter. For example, 20
    /// allowed, 3 extra and 10 made reports 13.
    /// </summary>
    public void AddExtraMoves(int addMoves)
    {
        ExtraMoves += addMoves;
        JMFRelay.FireOnChangeRemainMove(AllowedMoves - Moves);
    }

    /// <summary>
    /// The remaining time is clamped at 0 before it is reported.
    /// </summary>
    public void AddExtraTimes(float addTimes)
    {
        ExtraTimes += addTimes;
        JMFRelay.FireOnChangeRemainTime(Mathf.Max(0, GivenTime - PlayTime));
    }

    /// <summary>
    /// Places equipped boosts on random cells holding plain NormalPieces that are not already in
    /// fixedDict. The walk stops once neither placement boost is left. Placed cells join fixedDict
    /// as false, so EliminateStartMatch may recolour them but keeps their kind.
    /// </summary>
    public void AllocateStartItems(Dictionary<Board, bool> fixedDict = null)
    {
        BMTool.ExecuteForEachRandomIndex(0, boards.Count - 1, (index) =>
        {
            if (!this[index].IsFilled)
            {
                return true;
            }

            if (!(this[index].PD is NormalPiece))
            {
                return true;
            }

            if (fixedDict != null && fixedDict.ContainsKey(this[index]))
            {
                return true;
            }

            // The bomb is tested before the rainbow, so with both equipped the bomb takes the
            // first eligible cell.
            if (startItems[2])
            {
                this[index].ResetPiece(GetPieceType<BombPiece>(), this[index].ColorIndex);

                if (fixedDict != null)
                {
                    fixedDict.Add(this[index], false);
                }

                startItems[2] = false;
                return true;
            }

            if (startItems[0])
            {
                // The rainbow is placed with colour 0.
                this[index].ResetPiece(GetPieceType<SpecialFive>(), 0);

                if (fixedDict != null)
                {
                    fixedDict.Add(this[index], false);
                }

                startItems[0] = false;
                return true;
            }

            // Reached only on an eligible cell once both placement boosts are used, and it ends
            // the walk.
            return false;
        });

        // The extra-move boost adds 5 seconds in timer levels. In move levels it adds 5 moves and
        // 5 to every time bomb's countdown, so bombs keep pace with the added moves.
        if (startItems[1])
        {
            if (CurrentLevel.isTimerGame)
            {
                AddExtraTimes(5);
            }
            else
            {
                AddExtraMoves(5);

                List<GamePiece> pieces = GetPieces<TimeBombPiece>();

                for (int i = 0; i < pieces.Count; i++)
                {
                    TimeBomb tb = pieces[i].GO.GetComponent<TimeBomb>();

                    if (tb != null)
                    {
                        tb.FallBackTime += 5;
                    }
                }
            }

            startItems[1] = false;
        }

        // A boost still set here found no eligible cell; it is cleared so it is not carried into
        // the next level, and an error is logged.
        for (int i = 0; i < startItems.Length; i++)
        {
            if (startItems[i])
            {
                startItems[i] = false;
                Debug.LogError(string.Format("Item Allocation Fail. - {0} LV{1}", (START_ITEM)i, CurrentLevel.GlobalIndex));
            }
        }
    }

    #endregion

    /// <summary>
    /// Only recolours this board's debug gizmo; the board state itself is not stored here.
    /// </summary>
    public void OnChangeBoardState(Board bd, Board.STATE bState)
    {
        switch (bState)
        {
            case Board.STATE.STABLE:
                gizmoDict[bd] = Color.blue;
                break;
            case Board.STATE.SWAP:
                gizmoDict[bd] = Color.yellow;
                break;
            case Board.STATE.DROP:
                gizmoDict[bd] = Color.green;
                break;
            case Board.STATE.WAIT_DESTROY:
                gizmoDict[bd] = Color.red;
                break;

            default:
                gizmoDict[bd] = Color.white;
                break;
        }
    }

    #region SuggestPiece
    /// <summary>
    /// True if any board has a neighbour swap that makes a match or a combination. It uses the same
    /// test as GetSuggestablePieces but stops at the first hit.
    /// </summary>
    public bool IsSuggestablePieces()
    {
        foreach (Board bd in boards)
        {
            List<Board> suggestablePiece = GetCandidatesOfMatch(bd);

            if (suggestablePiece.Count > 0)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Maps each board that has at least one useful neighbour swap to those neighbours.
    /// </summary>
    public Dictionary<Board, List<Board>> GetSuggestablePieces() 
    {
        Dictionary<Board, List<Board>> suggestablePieces = new Dictionary<Board, List<Board>>();

        foreach (Board bd in boards)
        {
            List<Board> suggestablePiece = GetCandidatesOfMatch(bd);

            if (suggestablePiece.Count > 0)
            {
                suggestablePieces.Add(bd, suggestablePiece);
            }
        }

        return suggestablePieces;
    }

    /// <summary>
    /// Picks one hint by trying piece definition indices in the order 4, 15, 3, 2, 1, 0. For each,
    /// every matchable board is tried with its best runs from GetRowAndColCandidatesOfMatch, and
    /// the first definition that reports matched boards wins, with the moving board appended. If
    /// none does, the first board with a combinable neighbour gives a two-piece hint. The list is
    /// empty when no move exists.
    /// </summary>
    public List<Board> GetBigSuggestablePieces()
    {

        List<Board> suggestablePiece = new List<Board>();

        Dictionary<string, List<Board>> boardListSet = new Dictionary<string, List<Board>>();

        System.Action<int> CheckHyper = (index) =>
        {
            foreach (Board bd in Boards)
            {
                if (bd.IsMatchable)
                    boardListSet = GetRowAndColCandidatesOfMatch(bd);
                else
                    continue;

                // Each definition's answer replaces suggestablePiece, so an empty answer leaves it
                // empty for the next board.
                suggestablePiece = PieceTypes[index].GetMatchedBoards(boardListSet["row"], boardListSet["col"]);

                if (suggestablePiece.Count > 0)
                {
                    suggestablePiece.Add(bd);
                    // This break leaves only the board loop; the index loop below stops because
                    // the list is no longer empty.
                    break;
                }
            }
        };

        List<int> hyperList = new List<int>() { 4, 15, 3, 2, 1, 0 };

        for (int _i = 0, _cnt = hyperList.Count; _i < _cnt; ++_i)
        {
            CheckHyper(hyperList[_i]);

            if (suggestablePiece.Count > 0)
                break;
        }

        //합산 하이퍼
        if (suggestablePiece.Count == 0)
        {
            // Checks neighbours in the order top, bottom, left, right, and stops at the first
            // board with a combinable one.
            foreach (Board bd in Boards)
            {
                if (IsCombinable(bd, bd.Top))
                {
                    suggestablePiece.Add(bd);
                    suggestablePiece.Add(bd.Top);
                    break;
                }
                else if (IsCombinable(bd, bd.Bottom))
                {
                    suggestablePiece.Add(bd);
                    suggestablePiece.Add(bd.Bottom);
                    break;
                }
                else if (IsCombinable(bd, bd.Left))
                {
                    suggestablePiece.Add(bd);
                    suggestablePiece.Add(bd.Left);
                    break;
                }
                else if (IsCombinable(bd, bd.Right))
                {
                    suggestablePiece.Add(bd);
                    suggestablePiece.Add(bd.Right);
                    break;
                }
            }
        }

        return suggestablePiece;
    }

    /// <summary>
    /// Panel types match on the board's panel definition; piece types match on a filled board's
    /// piece definition. Both compare exact types, so subclasses are excluded, and a T of neither
    /// kind gives an empty list.
    /// </summary>
    public List<Board> GetBoards<T>()
    {
        List<Board> boardList = new List<Board>();

        for (int i = 0; i < boards.Count; i++)
        {
            if (typeof(PanelDefinition).IsAssignableFrom(typeof(T)))
            {
                if (this[i].PND.GetType().Equals(typeof(T)) == false)
                {
                    continue;
                }

                boardList.Add(this[i]);
            }
            else if (typeof(PieceDefinition).IsAssignableFrom(typeof(T)))
            {
                if (!this[i].IsFilled)
                {
                    continue;
                }

                if (this[i].PD.GetType().Equals(typeof(T)) == false)
                {
                    continue;
                }

                boardList.Add(this[i]);
            }
        }

        return boardList;
    }

    /// <summary>
    /// Tells every lava cake plate panel to update whether it can be destroyed. It uses is, so
    /// subclasses are included.
    /// </summary>
    public void SetAvailableDestroyForLavaCake()
    {
        for (int i = 0, cnt = boards.Count; i < cnt; i++)
        {
            if (this[i].PND is LavaCakePlatePanel)
            {
                (this[i].PND as LavaCakePlatePanel).SetAvailableDestroy(this[i].Panel);
            }
        }
    }

    /// <summary>
    /// Same pass for pancake fountain plate panels.
    /// </summary>
    public void SetAvailableDestroyForPancakeFountain()
    {
        for (int i = 0, cnt = boards.Count; i < cnt; i++)
        {
            if (this[i].PND is PancakeFountainPlatePanel)
            {
                (this[i].PND as PancakeFountainPlatePanel).SetAvailableDestroy(this[i].Panel);
            }
        }
    }
    #endregion

    #region Internal methods

    /// <summary>
    /// Panel definitions may share a class, and the first one is kept. Piece definitions are added
    /// without that check, so two piece components of one class would make Dictionary.Add throw.
    /// </summary>
    void InitTypeDictionary()
    {
        for (int i = 0; i < PanelTypes.Length; i++)
        {
            // Several numbers of the level data may share a kind (the cake quarters, the creators): the first serves.
            if (!typeDict.ContainsKey(PanelTypes[i].GetType().Name))
            typeDict.Add(PanelTypes[i].GetType().Name, PanelTypes[i]);
        }
        for (int i = 0; i < PieceTypes.Length; i++)
        {
            typeDict.Add(PieceTypes[i].GetType().Name, PieceTypes[i]);
        }
    }

    /// <summary>
    /// Converts a level panel value to an index into PanelTypes. Values up to 25 pass through and
    /// larger ones drop by 2, so 27 reads PanelTypes[25].
    /// </summary>
    int GetPanelTypeIndex(int panelIndex)
    {
        if (panelIndex > 25)
        {
            panelIndex -= 2;
        }

        return panelIndex;
    }

    /// <summary>
    /// Lays the level out row by row from the top (y = 8) down, with index counting through the
    /// level arrays. Level slot = x + (8 - y) * 9, so cell (2,0) uses slot 74. Each board gets its
    /// panel, ice and portal, plus a start piece where the panel can hold one.
    /// </summary>
    void SetupBoard(Level level)
    {
        int index = 0;
        List<Point> osPoints = new List<Point>();
        Dictionary<Board, bool> fixedDict = new Dictionary<Board, bool>();

        // One colour is picked per layout. Every fillable cell with level colour value 7 uses it,
        // so those cells share one random colour.
        int exceptFixColorIndex = colorIndices[BMTool.Rand(0, colorIndices.Count)];

        for (int y = HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                Board bd = this[x, y];

                bd.ResetBoard();

                PieceDefinition pd = PieceTypes[level.pieces[index]];
                PanelDefinition pnd = PanelTypes[GetPanelTypeIndex(level.panels[index])];

                // 뽁뽁이 친구가 있는지 없는지 판단하는 기준값임.
                if (!GetPieceType<SpiralSnowPiece>().HasCreatorSpiralPanel && pnd is CreatorSpiralPanel)
                    GetPieceType<SpiralSnowPiece>().HasCreatorSpiralPanel = true;


                object info = pnd.ConvertToPanelInfo(level.panelInfos[index]);
                // Drawn for every cell, including cells that get no piece, so the regen sequence
                // advances 81 times per layout.
                int colorIndex = GetRandomColorIndex();

                bd.ShadedDurability = level.shaded[index];
                // A portal is set up only when both portal arrays exist and both of this cell's
                // values are above 0.
                if (level.portalTypes != null && level.portalTypes[index] > 0 &&
                   level.portalIndices != null && level.portalIndices[index] > 0)
                {
                    bd.SetupPortal((PORTAL_TYPE)level.portalTypes[index], level.portalIndices[index]);
                }

                // Colour icing treats level colour 0 as a random colour in play, and any other
                // value as that value minus 1, so 3 gives colour 2.
                if (pnd is ColorIcingPanel)
                {
                    int informColor = level.colors[index];
                    if (informColor == 0)
                        informColor = colorIndices[BMTool.Rand(0, colorIndices.Count)];
                    else informColor -= 1;

                    bd.ResetPanel(pnd, level.strengths[index] - 1, info, informColor); // strength : 0 means 1 in map editor
                }
                else
                    if (pnd is JamJarPanel)
                    {

                        // Jam jars ignore the level strength and take the level colour minus 1.
                        bd.ResetPanel(pnd, 0, info, level.colors[index] - 1); // strength : 0 means 1 in map editor
                    }
                    else
                        if (pnd is ColorPiePanel)
                        {

                            // Colour pie strength is offset by 5 instead of 1.
                            bd.ResetPanel(pnd, level.strengths[index] - 5, info, level.colors[index] - 1); // strength : 0 means 1 in map editor
                        }
                        else
                        {
                            if (pnd is LavaCakePlatePanel)
                            {
                                Debugger.Assert(level.pieceNumberForLavaCake > -1, "LavaCake pieceNumber error");
                            }

                            bd.ResetPanel(pnd, level.strengths[index] - 1, info, level.colors[index] - 1); // strength : 0 means 1 in map editor
                        }

                // EmptyPanel은 OsPoint 처리 안함.
                if (!pnd.GetType().Equals(typeof(EmptyPanel)) && !pnd.GetType().Equals(typeof(CreatorPanel)) && !pnd.GetType().Equals(typeof(CreatorSpiralPanel)) && !pnd.GetType().Equals(typeof(CreatorPiecePanel)) && !pnd.GetType().Equals(typeof(InvisibleObstructionPanel)))
                {
                    // Cells other than empty, creator, spiral creator, piece creator and invisible
                    // obstruction panels become blocks for the bound. The checks compare exact
                    // types, so subclasses of those panels are still added.
                    osPoints.Add(new Point(x, y));
                }

                if (bd.Panel.IsFillable())
                {
                    bool isFixed = false;
                    // Level colour 0 keeps the random colour, 7 takes the shared colour picked
                    // above, and other values subtract 1, so 4 gives colour 3. Any nonzero value
                    // marks the piece as fixed.
                    int colorValue = level.colors[index];

                    if (colorValue > 0)
                    {
                        colorIndex = colorValue == 7 ? exceptFixColorIndex : colorValue - 1;
                        isFixed = true;
                    }

                    bool isStartPiece = true;
                    // Without a startPieces array every fillable cell starts filled. A false entry
                    // leaves the cell empty and flagged for a drop check.
                    if (level.startPieces != null)
                    {
                        isStartPiece = level.startPieces[index];
                    }

                    if (isStartPiece)
                    {
                        // A glass creator cell with a plain normal piece and no set colour takes
                        // its piece kind and colour from the panel's info. A stored colour of 6 is
                        // replaced by the definition's GetColorIndex(). These cells are not added
                        // to fixedDict.
                        if (pnd is CreatorPieceGlassPanel && pd is NormalPiece && colorValue <= 0)
                        {
                            Dictionary<string, int> _pieceInfo = GetPanelType<CreatorPieceGlassPanel>().GetPieceInfo(bd);
                            pd = PieceTypes[_pieceInfo["pieceIndex"]];

                            int _pieceColorIndex = _pieceInfo["pieceColor"];

                            if (_pieceColorIndex == 6)
                            {
                                _pieceColorIndex = pd.GetColorIndex();
                            }

                            bd.ResetPiece(pd, _pieceColorIndex);

                        }

                        else if (pd is NormalPiece)
                        {
                            // Level normal pieces become the shared NormalPiece definition, and
                            // only fixed-colour ones are recorded in fixedDict, as true.
                            bd.ResetPiece(GetPieceType<NormalPiece>(), colorIndex);
                            if (isFixed)
                            {
                                fixedDict.Add(bd, isFixed);
                            }
                        }
                        else
                        {

                            // Every other kind is recorded. Matchable ones keep their colour and
                            // fixed flag; unmatchable ones get colour 0 and are marked fixed.
                            if (pd.isMatchable)
                                bd.ResetPiece(pd, colorIndex);
                            else
                            {
                                bd.ResetPiece(pd, 0);
                                isFixed = true;
                            }

                            if (pd is TimeBombPiece)
                            {
                                // A countdown of 0 in the level falls back to the level default.
                                bd.Piece.FallBackTime = level.fallBackTime[index] != 0 ? level.fallBackTime[index] : level.defaultFallBackTime;
                            }

                            fixedDict.Add(bd, isFixed);
                        }
                    }
                    else
                    {
                        bd.IsNeedDropCheck = true;
                    }
                }

                index++;
            }
        }

        // Start items go in after the layout so they only land on cells not already fixed, and
        // they add their own cells to fixedDict before start matches are removed.
        AllocateStartItems(fixedDict);
        UpdatePortals();
        // The bound gets the current Size and the list of block cells collected above.
        bound.blockScale = Size;
        bound.SetBlockPositions(osPoints.ToArray());

        if (CurrentLevel.isTreasureGame)
        {
            UpdateTreasureGoal();
        }
        else
        {
            ClearTreasureGoal();
        }

        YetiHealth = CurrentLevel.yetiHealth;

        // Runs last, so boosts placed by AllocateStartItems are also checked for start matches.
        EliminateStartMatch(fixedDict);
    }

    /// <summary>
    /// Replaces one offending cell per round until a full scan finds no start match, giving up with
    /// an error log after 10000 rounds. New colours come from the regen sequence and exclude the
    /// cell's current colour.
    /// </summary>
    void EliminateStartMatch(Dictionary<Board, bool> fixedDict)
    {
        int maxMathCallCount = 10000;
        int callCount = 0;

        while (callCount < maxMathCallCount)
        {
            if (FindMatchAndReplace(fixedDict))
            {
                callCount++;
            }
            else
            {
                break;
            }
        }

        if (callCount > maxMathCallCount - 1)
        {
            Debug.LogError("Failed to eliminate pre-start match.");
        }
    }

    bool FindMatchAndReplace(Dictionary<Board, bool> fixedDict)
    {
        bool replaced = false;

        // Scans from the bottom row and returns after the first replacement, so each round
        // restarts from (0,0) with the updated board.
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (ReplaceMatch(this[x, y], fixedDict))
                {
                    replaced = true;
                    break;
                }
            }

            if (replaced)
            {
                break;
            }
        }

        return replaced;
    }

    /// <summary>
    /// A row counts when two or more same-colour matchable neighbours lie left and right of bd,
    /// making three with bd: R R R at x = 2..4, checked from x = 2, finds 2. bd is then recoloured.
    /// A fixedDict entry of false keeps its kind, a missing entry makes it a NormalPiece, and true
    /// blocks the change, leaving the column test and later cells to decide. Columns use the same
    /// rule.
    /// </summary>
    bool ReplaceMatch(Board bd, Dictionary<Board, bool> fixedDict)
    {
        if (!bd.IsMatchable)
        {
            return false;
        }

        List<Board> matchableRowBoard = GetRowMatchableBoards(bd, bd.ColorIndex, JMF_DIRECTION.NONE);
        if (matchableRowBoard.Count > 1)
        {
            if (fixedDict.ContainsKey(bd))
            {
                if (!fixedDict[bd])
                {
                    bd.ResetPiece(bd.PD, GetRandomColorIndex(bd.ColorIndex));

                    if (bd.PD is TimeBombPiece)
                    {
                        // Recolouring makes a new time bomb piece, so its countdown is read again
                        // from the level using the slot formula of SetupBoard: (2,0) maps to 2 + 8
                        // * 9 = 74.
                        int boardIndex = bd.X + (HEIGHT - 1 - bd.Y) * WIDTH;
                        bd.Piece.FallBackTime = CurrentLevel.fallBackTime[boardIndex] != 0 ? CurrentLevel.fallBackTime[boardIndex] : CurrentLevel.defaultFallBackTime;
                    }

                    return true;
                }
            }
            else
            {
                bd.ResetPiece(GetPieceType<NormalPiece>(), GetRandomColorIndex(bd.ColorIndex));
                return true;
            }
        }

        List<Board> matchableColBoard = GetColMatchableBoards(bd, bd.ColorIndex, JMF_DIRECTION.NONE);
        if (matchableColBoard.Count > 1)
        {
            if (fixedDict.ContainsKey(bd))
            {
                if (!fixedDict[bd])
                {
                    bd.ResetPiece(bd.PD, GetRandomColorIndex(bd.ColorIndex));

                    if (bd.PD is TimeBombPiece)
                    {
                        int boardIndex = bd.X + (HEIGHT - 1 - bd.Y) * WIDTH;
                        bd.Piece.FallBackTime = CurrentLevel.fallBackTime[boardIndex] != 0 ? CurrentLevel.fallBackTime[boardIndex] : CurrentLevel.defaultFallBackTime;
                    }

                    return true;
                }
            }
            else
            {
                bd.ResetPiece(GetPieceType<NormalPiece>(), GetRandomColorIndex(bd.ColorIndex));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pairs each OUT portal with the first IN portal, in board order, that shares its PortalIndex.
    /// An OUT portal with no such IN gets no entry, and a second IN with the same index stays
    /// unpaired.
    /// </summary>
    void UpdatePortals()
    {
        portalDict.Clear();

        for (int i = 0; i < boards.Count; i++)
        {
            if (!this[i].IsPortal)
            {
                continue;
            }

            if (this[i].PortalType != PORTAL_TYPE.OUT)
            {
                continue;
            }

            for (int j = 0; j < boards.Count; j++)
            {
                if (!this[j].IsPortal)
                {
                    continue;
                }

                if (this[j].PortalType != PORTAL_TYPE.IN)
                {
                    continue;
                }

                if (this[j].PortalIndex != this[i].PortalIndex)
                {
                    continue;
                }

                portalDict.Add(this[i], this[j]);
                break;
            }
        }
    }

    /// <summary>
    /// Puts a pooled Triangle half a cell below each goal cell's centre, in local space with z -10.
    /// With Size 1.47 that is 0.735 units down.
    /// </summary>
    void UpdateTreasureGoal()
    {
        ClearTreasureGoal();

        for (int i = 0; i < CurrentLevel.treasureGoal.Length; i += 2)
        {
            Point pt = new Point(CurrentLevel.treasureGoal[i], CurrentLevel.treasureGoal[i + 1]);
            GameObject go = BMPool.GetItem("Triangle", transform);
            Vector3 p = this[pt].LocalPosition;
            p.y -= Size * 0.5f;
            p.z = -10.0f;
            go.transform.localPosition = p;
            triangles.Add(go);
        }
    }

    /// <summary>
    /// Returns every marker to the pool and empties the list, so layouts do not accumulate markers.
    /// </summary>
    void ClearTreasureGoal()
    {
        foreach (GameObject go in triangles)
        {
            BMPool.Abandon(go);
        }

        triangles.Clear();
    }

    /// <summary>
    /// Runs one pump loop; a second start while one is running exits at once. Each frame, until the
    /// game is OVER, the current pump is replaced by its successor, but only in PLAY or BONUS;
    /// PENDING, PAUSE and SHUFFLE leave the pump unchanged.
    /// </summary>
    IEnumerator CoPump()
    {
        if (enabledPump)
        {
            yield break;
        }

        enabledPump = true;

        while (State != JMF_GAMESTATE.OVER)
        {
            yield return null;

            if (State == JMF_GAMESTATE.PLAY || State == JMF_GAMESTATE.BONUS)
            {
                Pump = Pump.Next();
            }
        }

        enabledPump = false;
    }

    /// <summary>
    /// Every goal flag set on the level must be met, and one unmet goal returns false; a level with
    /// no goal flag counts as cleared. Tally goals use at-least comparisons, board goals need the
    /// remaining count at 0, and the yeti goal needs health at 0 or less.
    /// </summary>
    public bool IsClearedLevel(Level level)
    {
        if (level.isClearShadedGame && ShadedCount != 0)//Ice
            return false;

        if (level.isClearChocolateGame && SnowmanPanel.TotalCount != 0)
            return false;

        if (level.isClearBlockerGame && !IsCollectedAllBlocker)
            return false;

        if (level.isClearCageGame && CagePanel.TotalCount != 0)
            return false;

        if (level.isClearSnowGame && SnowCount < level.numberOfSnow)
            return false;

        if (level.isClearIcingGame && ColorIcingPanel.TotalCount != 0)
            return false;

        if (level.isClearTimeBombGame && TimeBomb.TotalCount != 0)
            return false;

        if (level.isClearMysteryGame && Mystery.TotalCount != 0)
            return false;

        if (level.isClearCakeGame && CakeCount != 0)
            return false;

        if (level.isClearChameleonGame && ChameleonCount < level.numberOfChameleon)
            return false;

        if (level.isGetTypesGame && !IsCollectedAllJewel)
            return false;

        if (level.isTreasureGame && !IsCollectedAllIngredient)
            return false;

        if (level.isSpecialJewelGame && !IsCollectedAllSpecialJewel)
            return false;

        if (level.isPenguinGame && PenguinMatchCount < level.numberOfPenguin)
            return false;
       
        if (level.isClearPieGame && PieMatchCount < level.numberOfPie)
            return false;
        
        if (level.isYetiGame && YetiHealth > 0)
            return false;      

        return true;
    }

    /// <summary>
    /// True once time or moves run out or a bomb has exploded.
    /// </summary>
    public bool IsFailLevel()
    {
        if (IsOverTimeOrMove())
        {
            return true;
        }

        if (ExplodedBomb)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Running out of time or moves takes precedence over an exploded bomb. The bomb path plays the
    /// explosions first and ends the game from their callback. With neither condition true, nothing
    /// happens.
    /// </summary>
    public void ExecuteFail()
    {
        if (IsOverTimeOrMove())
        {
            if (CurrentLevel.isTimerGame)
            {
                EndGame(GAMEOVER_REASON.TIMER, false, 0);
            }
            else
            {
                EndGame(GAMEOVER_REASON.MOVE, false, 0);
            }
        }
        else if (ExplodedBomb)
        {
            StartCoroutine(ShowExplosion(() =>
            {
                EndGame(GAMEOVER_REASON.TIMEBOMB, false, 0);
            }));
        }
    }
    /// <summary>
    /// Timer levels compare seconds and all others compare moves. For example, 60 given seconds
    /// fail once PlayTime reaches 60.
    /// </summary>
    bool IsOverTimeOrMove()
    {
        if (CurrentLevel.isTimerGame)
        {
            return PlayTime >= GivenTime;
        }
        else
        {
            return Moves >= AllowedMoves;
        }
    }

    public void ExecuteBonusTime()
    {
        StartCoroutine(CoBonusTime());
    }
    /// <summary>
    /// Bonus ending for a cleared level. With time or moves left, or any special piece present, it
    /// waits 0.5 s and then loops: each step turns one random normal piece special, or sets off the
    /// specials if no normal piece is left, and spends timesPerBonus or movesPerBonus.
    /// </summary>
    IEnumerator CoBonusTime()
    {
        // BONUS lets the pump loop keep running and switches GetRandomColorIndex to uniform picks.
        State = JMF_GAMESTATE.BONUS;

        if (ExistBonusTime())
        {
            yield return new WaitForSeconds(0.5f);
            JMFRelay.FireOnStartBonus();

            if (CurrentLevel.isTimerGame)
            {
                // The remainder is read once, so the range of special kinds is fixed for the whole
                // bonus: 4 moves left picks from cases 0-1 in ConvertNormalToSpecial, and 8 left
                // picks from cases 2-3.
                int remainTime = (int)(GivenTime - PlayTime);

                while (GivenTime > PlayTime)
                {
                    if (ConvertNormalToSpecial(remainTime))
                    {
                        yield return new WaitForSeconds(0.15f);
                    }
                    else
                    {
                        yield return StartCoroutine(CoDestroyAllSpecialPiece());
                    }

                    // Advancing PlayTime ends the loop, and the remaining time is reported after
                    // each step.
                    PlayTime += timesPerBonus;
                    JMFRelay.FireOnChangeRemainTime(Mathf.Max(0, GivenTime - PlayTime));
                }
            }
            else
            {
                int remainMove = AllowedMoves - Moves;

                while (AllowedMoves > Moves)
                {
                    if (ConvertNormalToSpecial(remainMove))
                    {
                        yield return new WaitForSeconds(0.15f);
                    }
                    else
                    {
                        yield return StartCoroutine(CoDestroyAllSpecialPiece());
                    }

                    // Each step spends movesPerBonus through the Moves setter, which reports the
                    // new remainder.
                    Moves += movesPerBonus;
                }
            }
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }

        // Any specials still on the board are set off, and then cascades are awaited in one-second
        // polls.
        yield return StartCoroutine(CoDestroyAllSpecialPiece());

        while (!IsFinishDropAndMatch)
        {
            yield return new WaitForSeconds(1.0f);
        }

        // With thresholds {1000, 2000, 3000} and a score of 800, the score is raised to 1000 and
        // the grade is 1.
        if (Score < CurrentLevel.scoreToReach[0])
        {
            Score = CurrentLevel.scoreToReach[0];
        }

        EndGame(GAMEOVER_REASON.NONE, true, GetStarGrade());
    }

    /// <summary>
    /// True while time or moves remain, or while any destroyable special piece is on the board.
    /// </summary>
    bool ExistBonusTime()
    {
        if (CurrentLevel.isTimerGame)
        {
            if (GivenTime > PlayTime)
                return true;
        }
        else
        {
            if (AllowedMoves > Moves)
                return true;
        }

        if (GetDestroyableSpecialPiece() != null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Hits the first destroyable special piece in board order, waits 0.15 s and then until drops
    /// and matches settle, and repeats the search until none is found.
    /// </summary>
    IEnumerator CoDestroyAllSpecialPiece()
    {
        Board sp = GetDestroyableSpecialPiece();

        while (sp != null)
        {
            sp.Hit();
            yield return new WaitForSeconds(0.15f);

            while (!IsFinishDropAndMatch)
            {
                yield return null;
            }

            sp = GetDestroyableSpecialPiece();
        }
    }
    /// <summary>
    /// scoreToReach holds three ascending thresholds. For example, 2500 against {1000, 2000, 3000}
    /// gives 2.
    /// </summary>
    int GetStarGrade()
    {
        if (Score >= CurrentLevel.scoreToReach[2])
        {
            return 3;
        }

        if (Score >= CurrentLevel.scoreToReach[1])
        {
            return 2;
        }

        if (Score >= CurrentLevel.scoreToReach[0])
        {
            return 1;
        }

        return 0;
    }
    /// <summary>
    /// Rand(0, 2) gives case 0 or 1 and Rand(2, 4) gives case 2 or 3. So 5 or fewer remaining
    /// yields a horizontal or vertical piece of the same colour, and more yields a rainbow bomb or
    /// rainbow X with colour 0. Each conversion adds bonusScore and plays effects; false means no
    /// normal piece was available.
    /// </summary>
    bool ConvertNormalToSpecial(int remainTimeOrMove)
    {
        Board bd = GetBonusTargetBoard();

        if (bd == null)
        {
            return false;
        }

        int randomIndex = 0;

        if (remainTimeOrMove <= 5)
        {
            randomIndex = BMTool.Rand(0, 2);
        }
        else
        {
            randomIndex = BMTool.Rand(2, 4);
        }

        switch (randomIndex)
        {
            case 0:
                bd.ResetPiece(GetPieceType<HorizontalPiece>(), bd.ColorIndex);
                break;
            case 1:
                bd.ResetPiece(GetPieceType<VerticalPiece>(), bd.ColorIndex);
                break;
            case 2:
                bd.ResetPiece(GetPieceType<RainbowBombPiece>(), 0);
                break;
            case 3:
                bd.ResetPiece(GetPieceType<RainbowXPiece>(), 0);
                break;
        }

        IncreaseScore(bonusScore, bd.PT, 6);

        BlockCrash bce = BMPool.GetItem<BlockCrash>("BlockCrash", null);
        bce.PlayRainbow(bd.Position, bd.ColorIndex);

        ParticlePlayer pp = BMPool.GetItem<ParticlePlayer>("ConvertToSpecial", transform);
        pp.transform.localPosition = bd.LocalPosition;
        pp.Play();

        return true;
    }
    /// <summary>
    /// Picks uniformly among filled cells holding a NormalPiece on a panel that allows destroying
    /// pieces. Null means none is left.
    /// </summary>
    Board GetBonusTargetBoard()
    {
        List<Board> indexList = new List<Board>();

        foreach (Board bd in boards)
        {
            if (!bd.IsFilled)
            {
                continue;
            }

            if (!(bd.PD is NormalPiece))
            {
                continue;
            }

            if (!bd.Panel.IsDestroyablePiece())
            {
                continue;
            }

            indexList.Add(bd);
        }

        if (indexList.Count > 0)
        {
            return indexList[BMTool.Rand(0, indexList.Count)];
        }

        return null;
    }
    /// <summary>
    /// Returns the first filled cell in board order whose piece is one of the listed special kinds
    /// and whose panel allows destroying it.
    /// </summary>
    Board GetDestroyableSpecialPiece()
    {
        for (int i = 0; i < boards.Count; i++)
        {
            if (!this[i].IsFilled)
            {
                continue;
            }

            if (!this[i].Panel.IsDestroyablePiece())
            {
                continue;
            }

            if (this[i].PD is HorizontalPiece
                || this[i].PD is VerticalPiece
                || this[i].PD is BombPiece
                || this[i].PD is SpecialFive
                || this[i].PD is XPiece
                || this[i].PD is RainbowBombPiece
                || this[i].PD is RainbowXPiece)
            {
                return this[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Shows the hint from GetBigSuggestablePieces by pulsing each piece to 1.2 times its scale in
    /// an endless 0.7 s yoyo. If the same set is already pulsing, nothing restarts, so repeated
    /// calls do not stack tweens. Returns false only when no move exists.
    /// </summary>
    public bool SuggestPiece()
    {
        List<Board> bdSet = GetBigSuggestablePieces();
        List<GameObject> pieceSet = new List<GameObject>();

        int count = bdSet.Count;
        if (count <= 0)
        {
            return false;
        }

        for (int i = 0; i < count; i++)
        {
            pieceSet.Add(bdSet[i].Piece.GO);
        }

        bool isSame = true;

        // Sets are compared by count and membership, so order does not matter.
        if (suggestedPieces == null || pieceSet.Count != suggestedPieces.Count)
        {
            isSame = false;
        }
        else
        {
            for (int i = 0, cnt = pieceSet.Count; i < cnt; i++)
            {
                if (!suggestedPieces.Contains(pieceSet[i]))
                {
                    isSame = false;
                    break;
                }
            }
        }

        if (isSame)
        {
            return true;
        }

        StopSuggestPiece();

        foreach (GameObject p in pieceSet)
        {
            TweenParms parms = new TweenParms().Prop("localScale", p.transform.localScale * 1.2f).Loops(-1, LoopType.Yoyo);
            HOTween.To(p.transform, 0.7f, parms);
        }

        suggestedPieces = pieceSet;

        return true;
    }

    /// <summary>
    /// Kills each hinted piece's tweens and restores its scale with autoScalePadded if the object
    /// is active. Destroyed entries are logged and skipped.
    /// </summary>
    public void StopSuggestPiece()
    {
        if (suggestedPieces == null)
        {
            return;
        }

        foreach (GameObject p in suggestedPieces)
        {
            if (p == null)
            {
                Debug.LogError("bd.Piece == null");
                continue;
            }

            HOTween.Kill(p.transform);

            if (p.activeSelf)
            {
                JMFUtils.autoScalePadded(p);
            }
        }

        suggestedPieces = null;
    }

    #endregion
    #region Time And Moves
    /// <summary>
    /// Called every second by InvokeRepeating, and a paused game does not count. The remaining time
    /// shown is clamped at 0.
    /// </summary>
    void Timer()
    {
        if (State == JMF_GAMESTATE.PAUSE)
        {
            return;
        }

        PlayTime++;

        float t = GivenTime - PlayTime;
        print(PlayTime);
        JMFRelay.FireOnChangeRemainTime(Mathf.Max(0, t));
    }

    #endregion
    #region Shuffle
    public void Shuffle()
    {
        StartCoroutine(CoShuffle());
    }

    /// <summary>
    /// Enters SHUFFLE so the pump loop holds its current pump, then waits 1 s. It recolours every
    /// filled matchable piece not marked ignoreShuffle into a NormalPiece of a new colour,
    /// repeating until some move exists. If none is found the game ends with NO_MORE_TO_MATCH.
    /// </summary>
    IEnumerator CoShuffle()
    {
        State = JMF_GAMESTATE.SHUFFLE;
        JMFRelay.FireOnShuffle();

        int tryCount = 0;
        bool isSuggestablePieces = IsSuggestablePieces();

        Dictionary<Board, int> replacedDict = new Dictionary<Board, int>();

        yield return new WaitForSeconds(1.0f);

        while (!isSuggestablePieces)
        {
            replacedDict.Clear();

            for (int i = 0; i < boards.Count; i++)
            {
                if (!(this[i].IsFilled))
                {
                    continue;
                }

                if (!(this[i].PD.isMatchable))
                {
                    continue;
                }

                if (this[i].PD.ignoreShuffle)
                {
                    continue;
                }

                int colorIndex = GetRandomColorIndex();
                this[i].ResetPiece(GetPieceType<NormalPiece>(), colorIndex);
                // Remembers the colours of the current attempt so they can be restored after the
                // flicker below.
                replacedDict.Add(this[i], colorIndex);
            }

            isSuggestablePieces = IsSuggestablePieces();

            // tryCount is checked before it is incremented, and a value above 999 after the loop
            // is read below as no layout found.
            if (tryCount > 999)
            {
                break;
            }

            tryCount++;
        }

        // Ten 0.05 s rounds of random colours act as a visual flicker. They also draw from the
        // regen sequence, shifting later colour picks.
        for (int i = 0; i < 10; i++)
        {
            foreach (Board bd in replacedDict.Keys)
            {
                bd.ResetPiece(GetPieceType<NormalPiece>(), GetRandomColorIndex());
            }

            yield return new WaitForSeconds(0.05f);
        }

        if (tryCount > 999)
        {
            EndGame(GAMEOVER_REASON.NO_MORE_TO_MATCH, false, 0);
            yield break;
        }

        // Restores the colours of the last attempt, overwriting the flicker.
        foreach (Board bd in replacedDict.Keys)
        {
            bd.ResetPiece(GetPieceType<NormalPiece>(), replacedDict[bd]);
        }

        State = JMF_GAMESTATE.PLAY;
    }
    #endregion
    /// <summary>
    /// Sound names cap at combo10, so a 12th combo plays "combo10".
    /// </summary>
    public void IncreaseCombo()
    {
        ComboCount += 1;
        JMFRelay.FireOnIncreaseCombo(ComboCount);
        BMSoundHelper.Play("combo" + Mathf.Min(ComboCount, 10));
    }
    /// <summary>
    /// Collects each neighbour of the matched boards once, skipping boards that are in the match
    /// and colour icing panels of another colour. It then splash-hits the collected boards with the
    /// match colour.
    /// </summary>
    public void SplashHit(List<Board> baseBoards, int matchColorIndex)
    {
        List<Board> splashTarget = new List<Board>();

        for (int i = 0; i < baseBoards.Count; i++)
        {
            foreach (Board bd in baseBoards[i].Neighbours)
            {
                if (baseBoards.Contains(bd))
                {
                    continue;
                }

                if (splashTarget.Contains(bd))
                {
                    continue;
                }

                if (bd.Panel.PND is ColorIcingPanel && bd.Panel.ColorIndex != matchColorIndex)
                {
                    continue;
                }

                splashTarget.Add(bd);
            }
        }

        for (int i = 0; i < splashTarget.Count; i++)
        {
            splashTarget[i].SplashHit(matchColorIndex);
        }
    }

    bool CanBeMatched(Board bd, JMF_DIRECTION except)
    {
        return CanBeMatched(bd, bd.ColorIndex, except);
    }
    /// <summary>
    /// Tests whether colorIndex placed at bd would line up, counting same-colour matchable runs
    /// left plus right and up plus down but leaving out the except side, where the swap partner
    /// sits. From A at (2,4) with the partner to its right, red at (1,4) and (0,4) gives a row of 2
    /// and a match.
    /// </summary>
    bool CanBeMatched(Board bd, int colorIndex, JMF_DIRECTION except)
    {
        List<Board> a = new List<Board>();
        List<Board> b = new List<Board>();

        if (except != JMF_DIRECTION.LEFT)
        {
            a.AddRange(GetSameColorBoards(bd, colorIndex, JMF_DIRECTION.LEFT));
        }
        if (except != JMF_DIRECTION.RIGHT)
        {
            a.AddRange(GetSameColorBoards(bd, colorIndex, JMF_DIRECTION.RIGHT));
        }
        if (except != JMF_DIRECTION.UP)
        {
            b.AddRange(GetSameColorBoards(bd, colorIndex, JMF_DIRECTION.UP));
        }
        if (except != JMF_DIRECTION.DOWN)
        {
            b.AddRange(GetSameColorBoards(bd, colorIndex, JMF_DIRECTION.DOWN));
        }

        if (a.Count < 2)
        {
            a.Clear();
        }
        if (b.Count < 2)
        {
            b.Clear();
        }

        return a.Count > 1 || b.Count > 1;
    }

    /// <summary>
    /// Sums both side runs. Fewer than two neighbours means no match and returns empty, so a
    /// non-empty result means at least three in a row counting bd.
    /// </summary>
    public List<Board> GetRowMatchableBoards(Board bd, int colorIndex, JMF_DIRECTION except)
    {
        List<Board> matchableBoard = new List<Board>();

        if (except != JMF_DIRECTION.LEFT)
        {
            matchableBoard.AddRange(GetMatchableBoards(bd, colorIndex, JMF_DIRECTION.LEFT));
        }
        if (except != JMF_DIRECTION.RIGHT)
        {
            matchableBoard.AddRange(GetMatchableBoards(bd, colorIndex, JMF_DIRECTION.RIGHT));
        }

        if (matchableBoard.Count < 2)
        {
            matchableBoard.Clear();
        }

        return matchableBoard;
    }

    /// <summary>
    /// Column counterpart of GetRowMatchableBoards, walking down and up with the same minimum of
    /// two.
    /// </summary>
    public List<Board> GetColMatchableBoards(Board bd, int colorIndex, JMF_DIRECTION except)
    {
        List<Board> matchableBoard = new List<Board>();

        if (except != JMF_DIRECTION.DOWN)
        {
            matchableBoard.AddRange(GetMatchableBoards(bd, colorIndex, JMF_DIRECTION.DOWN));
        }
        if (except != JMF_DIRECTION.UP)
        {
            matchableBoard.AddRange(GetMatchableBoards(bd, colorIndex, JMF_DIRECTION.UP));
        }

        if (matchableBoard.Count < 2)
        {
            matchableBoard.Clear();
        }

        return matchableBoard;
    }

    /// <summary>
    /// Lollipop swap of any two cells. Unlike Switch, it swaps whether or not a match forms and
    /// does not count a move. Both boards stay in SWAP until the tween ends; then the pieces are
    /// exchanged, both are flagged for a match check and the item use is reported.
    /// </summary>
    void SwapPiece(Point ptA, Point ptB)
    {   
        BMSoundHelper.Play("blockchange");

        Board bdA = this[ptA];
        Board bdB = this[ptB];

        bdA.State = Board.STATE.SWAP;
        bdB.State = Board.STATE.SWAP;

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence(new SequenceParms().OnComplete(delegate
        {
            bdA.State = Board.STATE.STABLE;
            bdB.State = Board.STATE.STABLE;

            GamePiece gp = bdA.Piece;
            bdA.Piece = bdB.Piece;
            bdB.Piece = gp;

            bdA.IsNeedMatchCheck = true;
            bdB.IsNeedMatchCheck = true;
            playOverlayHandler.UseChangeLollipop();
        }));

        sequence.Append(HOTween.To(bdA.Piece.GO.transform, switchSpeed, "position", bdB.Position));
        sequence.Insert(0, HOTween.To(bdB.Piece.GO.transform, switchSpeed, "position", bdA.Position));
        sequence.Play();
    }

    /// <summary>
    /// Walks from bd's neighbour in one direction, collecting consecutive matchable boards of the
    /// colour until the first miss or the edge. bd itself is not included.
    /// </summary>
    List<Board> GetMatchableBoards(Board bd, int colorIndex, JMF_DIRECTION direction)
    {
        Debugger.Assert(!(bd == null), "GameManager.GetMatchableBoards : Board is null.");

        List<Board> boardSet = new List<Board>();

        Board next = bd[direction];

        while (next != null)
        {
            if (IsMatchableBoard(next, colorIndex))
            {
                boardSet.Add(next);
                next = next[direction];
            }
            else
            {
                break;
            }
        }

        return boardSet;
    }

    bool IsMatchableBoard(Board bd, int colorIndex)
    {
        if (!bd.IsMatchable)
        {
            return false;
        }

        if (bd.ColorIndex != colorIndex)
        {
            return false;
        }

        return true;
    }

    List<Board> GetSameColorBoards(Board bd, JMF_DIRECTION direction)
    {
        return GetSameColorBoards(bd, bd.ColorIndex, direction);
    }

    /// <summary>
    /// Same walk as GetMatchableBoards, written as a loop over next[direction].
    /// </summary>
    List<Board> GetSameColorBoards(Board bd, int colorIndex, JMF_DIRECTION direction)
    {
        Debugger.Assert(!(bd == null), "GameManager.GetSameColorBoards : Board is null.");

        List<Board> boardSet = new List<Board>();

        Board next = bd;

        do
        {
            if (next[direction] == null)
            {
                break;
            }

            if (!next[direction].IsMatchable)
            {
                break;
            }

            if (next[direction].ColorIndex != colorIndex)
            {
                break;
            }

            boardSet.Add(next[direction]);
            next = next[direction];

        } while (next != null);

        return boardSet;
    }

    /// <summary>
    /// Builds the weighted colour sequence: each colour appears as many times as its weight, so the
    /// default weights of 20 give 120 slots, 20 per colour. Colours with weight 0 are left out of
    /// the returned list.
    /// </summary>
    List<int> GetColorIndices()
    {
        List<int> probability = new List<int>() { 20, 20, 20, 20, 20, 20 };
        // Since && binds tighter than ||, this reads as (quest scene and more than 1 fail) or
        // (PlayScene and (more than 4 straight fails or already cleared)). Those cases prefer easy
        // weights and fall back to normal ones.
        if (Scene.CurrentSceneName() == "WeekdaysQuestPlayScene" && QuestHelper.GetWeekdaysQuestFailCount() > 1 ||
            Scene.CurrentSceneName() == "PlayScene" && (CurrentLevel.StraightFailCount > 4 || CurrentLevel.record.Cleared))
        {
            if (CurrentLevel.easyProbability != null)
                probability = new List<int>(CurrentLevel.easyProbability);
            else if (CurrentLevel.normalProbability != null)
                probability = new List<int>(CurrentLevel.normalProbability);
        }
        else if (CurrentLevel.normalProbability != null)
        {
            probability = new List<int>(CurrentLevel.normalProbability);
        }
   
        List<int> indices = new List<int>() { 0, 1, 2, 3, 4, 5 };
        regenTotalCount = 0;

        for (int i = 0; i < probability.Count; i++)
        {
            if (probability[i] == 0)
            {
                indices.Remove(i);
            }

            regenTotalCount += probability[i];
        }

        regenColorIndex = 0;
        regenColors = new int[regenTotalCount];

        int count = 0;
        int j = 0;

        // Slots are visited in random order while j walks the colours in list order, so colour
        // indices[j] fills the next probability[indices[j]] visited slots. With weights {30, 0,
        // 30, 30, 30, 30}, colour 0 takes the first 30 visits and colour 1 never appears.
        BMTool.ExecuteForEachRandomIndex(0, regenTotalCount - 1, (i) =>
        {
            if (probability[indices[j]] <= count)
            {
                j++;
                count = 0;
            }

            regenColors[i] = indices[j];
            count++;

            return true;
        });

        return indices;
    }

    /// <summary>
    /// For a matchable, switchable bd, a neighbour is a candidate when bd's colour moved into it
    /// would line up there, ignoring the side that faces bd. Only if no neighbour qualifies are
    /// combinable neighbours tried instead.
    /// </summary>
    List<Board> GetCandidatesOfMatch(Board bd)
    {
        List<Board> boardSet = new List<Board>();

        if (bd.IsMatchable)
        {
            if (!bd.Panel.IsSwitchable())
            {
                return boardSet;
            }

            if (IsMatchableBoardByColor(bd.Top, bd.ColorIndex, JMF_DIRECTION.DOWN))
            {
                boardSet.Add(bd.Top);
            }
            if (IsMatchableBoardByColor(bd.Bottom, bd.ColorIndex, JMF_DIRECTION.UP))
            {
                boardSet.Add(bd.Bottom);
            }
            if (IsMatchableBoardByColor(bd.Left, bd.ColorIndex, JMF_DIRECTION.RIGHT))
            {
                boardSet.Add(bd.Left);
            }
            if (IsMatchableBoardByColor(bd.Right, bd.ColorIndex, JMF_DIRECTION.LEFT))
            {
                boardSet.Add(bd.Right);
            }
        }

        if (boardSet.Count <= 0)
        {

            if (IsCombinable(bd, bd.Top))
            {
                boardSet.Add(bd.Top);

            }
            if (IsCombinable(bd, bd.Bottom))
            {
                boardSet.Add(bd.Bottom);

            }
            if (IsCombinable(bd, bd.Left))
            {
                boardSet.Add(bd.Left);

            }
            if (IsCombinable(bd, bd.Right))
            {
                boardSet.Add(bd.Right);
            }


        }

        return boardSet;
    }

    /// <summary>
    /// For each neighbour of _bd, measures the runs _bd's colour would join if it moved there,
    /// leaving out the side facing _bd, and drops runs under two. The neighbour with the most run
    /// cells wins.
    /// </summary>
    Dictionary<string, List<Board>> GetRowAndColCandidatesOfMatch(Board _bd)
    {
        Dictionary<string, List<Board>> boardListSet = new Dictionary<string, List<Board>>();
        boardListSet.Add("row", new List<Board>());
        boardListSet.Add("col", new List<Board>());

        if (_bd == null)
        {
            return boardListSet;
        }

        if (!_bd.IsFilled)
        {
            return boardListSet;
        }

        if (!_bd.Panel.IsSwitchable())
        {
            return boardListSet;
        }

        JMF_DIRECTION[] canMatchDirSet = new JMF_DIRECTION[] { JMF_DIRECTION.DOWN, JMF_DIRECTION.UP, JMF_DIRECTION.RIGHT, JMF_DIRECTION.LEFT };
        JMF_DIRECTION[] exceptDirSet = new JMF_DIRECTION[] { JMF_DIRECTION.UP, JMF_DIRECTION.DOWN, JMF_DIRECTION.LEFT, JMF_DIRECTION.RIGHT };

        int _colorIndex = _bd.ColorIndex;
        Board bd;
        List<Board> rowIndexSet = new List<Board>();
        List<Board> colIndexSet = new List<Board>();

        for (int i = 0; i < 4; i++)
        {
            bd = _bd[canMatchDirSet[i]];

            if (bd == null)
                continue;

            if (!bd.IsFilled)
            {
                continue;
            }

            if (!bd.Panel.IsSwitchable())
            {
                continue;
            }

            rowIndexSet.Clear();
            colIndexSet.Clear();

            if (exceptDirSet[i] != JMF_DIRECTION.LEFT)
            {
                rowIndexSet.AddRange(GetSameColorBoards(bd, _colorIndex, JMF_DIRECTION.LEFT));
            }
            if (exceptDirSet[i] != JMF_DIRECTION.RIGHT)
            {
                rowIndexSet.AddRange(GetSameColorBoards(bd, _colorIndex, JMF_DIRECTION.RIGHT));
            }
            if (exceptDirSet[i] != JMF_DIRECTION.UP)
            {
                colIndexSet.AddRange(GetSameColorBoards(bd, _colorIndex, JMF_DIRECTION.UP));
            }
            if (exceptDirSet[i] != JMF_DIRECTION.DOWN)
            {
                colIndexSet.AddRange(GetSameColorBoards(bd, _colorIndex, JMF_DIRECTION.DOWN));
            }

            if (rowIndexSet.Count < 2)
            {
                rowIndexSet.Clear();
            }
            if (colIndexSet.Count < 2)
            {
                colIndexSet.Clear();
            }

            // Strict less-than means a later neighbour must beat the best total, not just equal
            // it, so ties keep the earlier direction in the order down, up, right, left.
            if (boardListSet["row"].Count + boardListSet["col"].Count < rowIndexSet.Count + colIndexSet.Count)
            {
                boardListSet["row"] = new List<Board>(rowIndexSet);
                boardListSet["col"] = new List<Board>(colIndexSet);
            }
        }

        return boardListSet;
    }

    /// <summary>
    /// Both cells must be filled, stable and switchable, and either piece's definition must accept
    /// the other.
    /// </summary>
    bool IsCombinable(Board bdA, Board bdB)
    {
        if (bdA == null || bdB == null)
        {
            return false;
        }

        if (!bdA.IsFilled || !bdB.IsFilled)
        {
            return false;
        }

        if (!bdA.IsStable || !bdB.IsStable)
        {
            return false;
        }

        if (!(bdA.Panel.IsSwitchable() && bdB.Panel.IsSwitchable()))
        {
            return false;
        }

        return bdA.PD.IsCombinable(bdA.Piece, bdB.Piece) || bdB.PD.IsCombinable(bdB.Piece, bdA.Piece);
    }

    /// <summary>
    /// True when the colour placed at bd would form a row or column of at least three, excluding
    /// the side named by except.
    /// </summary>
    bool IsMatchableBoardByColor(Board bd, int colorIndex, JMF_DIRECTION except)
    {
        if (bd == null)
        {
            return false;
        }

        if (!bd.IsFilled)
        {
            return false;
        }

        if (bd.Panel.IsSwitchable() == false)
        {
            return false;
        }

        List<Board> smallRow = GetRowMatchableBoards(bd, colorIndex, except);
        List<Board> smallCol = GetColMatchableBoards(bd, colorIndex, except);

        return smallRow.Count > 1 || smallCol.Count > 1;
    }

    /// <summary>
    /// List form of IsMatchableBoardByColor: the row and column runs joined, each already emptied
    /// when under two.
    /// </summary>
    List<Board> MatchableBoardByColor(Board bd, int colorIndex, JMF_DIRECTION except)
    {
        List<Board> smallRow = new List<Board>();

        if (bd == null)
        {
            return smallRow;
        }

        if (!bd.IsFilled)
        {
            return smallRow;
        }

        if (!bd.Panel.IsSwitchable())
        {
            return smallRow;
        }

        List<Board> smallrowBoard = GetRowMatchableBoards(bd, colorIndex, except);
        smallRow.AddRange(smallrowBoard);

        List<Board> smallColumn = GetColMatchableBoards(bd, colorIndex, except);
        smallRow.AddRange(smallColumn);

        return smallRow;
    }

    /// <summary>
    /// Decides the outcome before animating: the swap counts only if B's colour would match at A or
    /// A's colour would match at B. Both legs run together for switchSpeed.
    /// </summary>
    void Switch(Board bdA, Board bdB)
    {
        BMSoundHelper.Play("blockchange");
        bool canBeMatched = false;

        // A piece whose IsMatchable is false cannot make the swap count.
        if (bdB.Piece.IsMatchable() && CanBeMatched(bdA, bdB.ColorIndex, bdA.GetNeighborDirection(bdB)))
        {
            canBeMatched = true;
        }
        if (bdA.Piece.IsMatchable() && CanBeMatched(bdB, bdA.ColorIndex, bdB.GetNeighborDirection(bdA)))
        {
            canBeMatched = true;
        }

        bdA.State = Board.STATE.SWAP;
        bdB.State = Board.STATE.SWAP;

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence(new SequenceParms().OnComplete(delegate
        {
            bdA.State = Board.STATE.STABLE;
            bdB.State = Board.STATE.STABLE;

            // On a hit the board references are exchanged only after the tween, so during the
            // animation each board still holds its old piece.
            if (canBeMatched)
            {
                GamePiece gp = bdA.Piece;
                bdA.Piece = bdB.Piece;
                bdB.Piece = gp;
                bdA.IsNeedMatchCheck = true;
                bdB.IsNeedMatchCheck = true;
                OnPlayerMove();
            }
        }));

        TweenParms parms = new TweenParms().Prop("position", bdB.Position).Ease(EaseType.Linear);

        sequence.Append(HOTween.To(bdA.Piece.GO.transform, switchSpeed, parms));

        parms = new TweenParms().Prop("position", bdA.Position).Ease(EaseType.Linear);
        sequence.Insert(0, HOTween.To(bdB.Piece.GO.transform, switchSpeed, parms));



        // On a miss, return legs start at switchSpeed and carry the pieces back, so with 0.2 the
        // swap takes 0.2 s out and 0.2 s back and nothing is exchanged.
        if (!canBeMatched)
        {
            parms = new TweenParms().Prop("position", bdA.Position).Ease(EaseType.Linear);
            sequence.Insert(switchSpeed, HOTween.To(bdA.Piece.GO.transform, switchSpeed, parms));
            parms = new TweenParms().Prop("position", bdB.Position).Ease(EaseType.Linear);
            sequence.Insert(switchSpeed, HOTween.To(bdB.Piece.GO.transform, switchSpeed, parms));
        }

        sequence.Play();
    }

    /// <summary>
    /// Moves from's piece onto to's cell, and only that piece is animated. Then both boards are
    /// flagged for a match check and a move is counted before onComplete runs; DragFromHere uses
    /// onComplete to start the combination power.
    /// </summary>
    void Merge(Board from, Board to, Action onComplete)
    {
        from.State = Board.STATE.SWAP;
        to.State = Board.STATE.SWAP;

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence(new SequenceParms().OnComplete(delegate
        {
            from.State = Board.STATE.STABLE;
            to.State = Board.STATE.STABLE;
            from.IsNeedMatchCheck = true;
            to.IsNeedMatchCheck = true;

            OnPlayerMove();

            if (onComplete != null)
            {
                onComplete();
            }
        }));

        sequence.Append(HOTween.To(from.Piece.GO.transform, switchSpeed, "position", to.Position));
        sequence.Play();
    }

    /// <summary>
    /// Each counted move stops the hint, raises Moves and fires OnPlayerMove.
    /// </summary>
    void OnPlayerMove()
    {
        StopSuggestPiece();

        Moves++;
        PlayMoved = true;

        JMFRelay.FireOnPlayerMove();
    }

    /// <summary>
    /// The first expired bomb in board order plays the large explosion and the rest play small
    /// ones. One second is waited only if any went off, and then onComplete runs.
    /// </summary>
    IEnumerator ShowExplosion(Action onComplete)
    {
        bool explodedFirst = false;

        for (int i = 0; i < boards.Count; i++)
        {
            if (!this[i].IsFilled)
            {
                continue;
            }

            if (!(this[i].PD is TimeBombPiece))
            {
                continue;
            }

            TimeBomb tb = this[i].Piece.GO.GetComponent<TimeBomb>();

            if (tb.FallBackTime > 0)
            {
                continue;
            }

            if (explodedFirst)
            {
                tb.SmallExplosion();
            }
            else
            {
                explodedFirst = true;
                tb.LargeExplosion();
            }
        }

        if (explodedFirst)
        {
            yield return new WaitForSeconds(1);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Jumps the readied frog to the tapped cell. It requires the PLAY state, the idle pump as
    /// current, and a panel and piece (if any) that can be destroyed. Moves stay blocked until the
    /// jump lands.
    /// </summary>
    void OnClickPanel(Point pt)
    {
        if (State != JMF_GAMESTATE.PLAY)
        {
            return;
        }

        if (ReadiedFrog == null)
        {
            return;
        }

        if (!IsStable)
        {
            return;
        }

        if (!this[pt].Panel.IsDestroyablePiece())
        {
            return;
        }

        if (this[pt].IsFilled && !this[pt].Piece.IsDestroyable())
        {
            return;
        }

        CanMove = false;

        JumpFrog(this[pt], () =>
        {
            CanMove = true;
        });
    }

    /// <summary>
    /// The tween moves the frog for 0.3 s while growing it to twice its scale, holds 0.1 s, then
    /// shrinks it back over 0.2 s from 0.4 s. z is lowered by 10 during the flight and restored on
    /// landing.
    /// </summary>
    void JumpFrog(Board destination, Action onComplete)
    {
        Debugger.Assert(!(destination == null), "GameManager.JumpFrog : Board is null.");
        Debugger.Assert(!(ReadiedFrog == null), "GameManager.JumpFrog : Frog is null.");
        Debugger.Assert(!(ReadiedFrog.GO == null), "GameManager.JumpFrog : Frog is null.");

        Frog frog = ReadiedFrog.GO.GetComponent<Frog>();

        // Without a Frog component, the callback still runs so CanMove is restored, and no jump
        // happens.
        Debugger.Assert(!(frog == null), "GameManager.JumpFrog : Board is not frog.");

        if (frog == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }

            return;
        }

        // EatingCount restarts at 0 for each jump.
        frog.EatingCount = 0;

        Transform frogTF = ReadiedFrog.GO.transform;
        Vector3 originalScale = frogTF.localScale;
        Vector3 destinationPosition = destination.Position;
        destinationPosition.z -= 10;

        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence(new SequenceParms().OnComplete(delegate
        {
            frogTF.position = destination.Position;
            // On landing, the destination and the boards GetBoardsFromArea(0, 1) returns around it
            // are hit.
            destination.Hit();

            List<Board> boardSet = destination.GetBoardsFromArea(0, 1);
            for (int i = 0; i < boardSet.Count; i++)
            {
                boardSet[i].Hit();
            }

            // The colour is read before ReadiedFrog is cleared because it is reached through that
            // property. The frog then leaves its old cell for the destination, and the destination
            // is reset to a fresh FrogPiece of a different colour.
            int priorIndex = ReadiedFrog.ColorIndex;
            ReadiedFrog.Owner.Piece = null;

            destination.Piece = ReadiedFrog;
            ReadiedFrog = null;
            destination.ResetPiece(GetPieceType<FrogPiece>(), GetRandomColorIndex(priorIndex));

            if (onComplete != null)
            {
                onComplete();
            }
        }));

        TweenParms parms = new TweenParms().Prop("position", destinationPosition).Ease(EaseType.EaseOutQuad);
        sequence.Append(HOTween.To(frogTF, 0.3f, parms));
        parms = new TweenParms().Prop("localScale", originalScale * 2.0f).Ease(EaseType.EaseOutQuad);
        sequence.Insert(0, HOTween.To(frogTF, 0.3f, parms));
        sequence.AppendInterval(0.1f);
        parms = new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseInQuad);
        sequence.Insert(0.4f, HOTween.To(frogTF, 0.2f, parms));

        sequence.Play();
        BMSoundHelper.Play("ice_down");
    }

    /// <summary>
    /// New lists are made instead of calling Clear, so a list already handed to UseMysticPowder is
    /// left intact.
    /// </summary>
    void ResetDragPoints()
    {
        for (int i = 0, cnt = dragEffects.Count; i < cnt; i++)
        {
            dragEffects[i].Recycle();
        }

        dragPoints = new List<Point>();
        dragEffects = new List<BlockCrash>();
    }

    /// <summary>
    /// Adds each cell once, up to five, skips empty panels, and marks each added cell with a pooled
    /// shovel effect.
    /// </summary>
    void AddDragPoint(Point pt)
    {
        Board bd = this[pt];

        if (bd.PND is EmptyPanel)
        {
            return;
        }

        if (!dragPoints.Contains(pt) && dragPoints.Count < 5)
        {
            BlockCrash p = BMPool.GetItem<BlockCrash>("BlockCrash", null);
            p.ShowEffectShovel(JMFUtils.GM[pt].Position);
            dragPoints.Add(pt);
            dragEffects.Add(p);
        }
    }

    /// <summary>
    /// Recycles the effects and hands any collected cells to UseMysticPowder, then starts fresh
    /// lists for the next drag.
    /// </summary>
    void EndDrag()
    {
        for (int i = 0, cnt = dragEffects.Count; i < cnt; i++)
        {
            dragEffects[i].Recycle();
        }

        if (dragPoints.Count > 0)
        {
            playOverlayHandler.UseMysticPowder(dragPoints);
        }

        dragPoints = new List<Point>();
        dragEffects = new List<BlockCrash>();
    }

    /// <summary>
    /// Tapping a picked cell unpicks it and removes its effect at the same index; a new cell is
    /// added while fewer than two are picked. The second pick swaps the pair at once and clears the
    /// selection.
    /// </summary>
    void ColorSwitcher(Point pt)
    {
        if (colorSwitcher.Contains(pt))
        {
            int v = colorSwitcher.IndexOf(pt);

            colorSwitcher.Remove(pt);

            colorSwitcherEffects[v].Recycle();

            colorSwitcherEffects.RemoveAt(v);
        }
        else if (!colorSwitcher.Contains(pt) && colorSwitcher.Count < 2)
        {
            BlockCrash p = BMPool.GetItem<BlockCrash>("BlockCrash", null);
            p.ShowEffectShovel(JMFUtils.GM[pt].Position);
            colorSwitcher.Add(pt);
            colorSwitcherEffects.Add(p);
        }

        if (colorSwitcher.Count == 2)
        {
            SwapPiece(colorSwitcher[0], colorSwitcher[1]);
            RemoveColorSwitcher();
        }
    }

    /// <summary>
    /// Recycles the selection effects and starts empty lists, leaving no cell picked.
    /// </summary>
    public void RemoveColorSwitcher()
    {
        for (int i = 0, cnt = colorSwitcherEffects.Count; i < cnt; i++)
        {
            colorSwitcherEffects[i].Recycle();
        }

        colorSwitcher = new List<Point>();
        colorSwitcherEffects = new List<BlockCrash>();
    }
    #endregion

    #region Public overriden methods
    /// <summary>
    /// Prints the top row first, one line per row. Empty panels print 9 and filled cells print
    /// their colour index; other cells print nothing, so a row with an unfilled cell is shorter
    /// than 9 characters.
    /// </summary>
    public override String ToString()
    {
        String t = string.Empty;

        for (int y = HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (this[x, y].Panel.PND is EmptyPanel)
                    t += 9.ToString();
                else if (this[x, y].IsFilled)
                    t += this[x, y].Piece.ColorIndex.ToString();
            }
            t += "\n";
        }

        return t;
    }
    #endregion
}

/*
 * Carries play events from the code that fires them to any listeners. Each event is a public
 * static delegate plus a Fire method that calls it only when it has a subscriber, so firing with
 * no listener does nothing. Being static, the delegates outlive scenes and keep every handler
 * until it is removed, and subscribing twice runs a handler twice. Handlers run one after another,
 * in the order they were added, inside the Fire call.
 */
using System;

/*
 * The events of play. The game fires them through the Fire... methods; screens and piece or panel
 * definitions subscribe to the On... delegates.
 */
public static class JMFRelay
{
	/// <summary>
	/// A handler gets the win flag, grade and score of the finished game and returns an int.
	/// FireOnGameOver decides which handler's return is kept.
	/// </summary>
	public delegate int GameOverHandler( bool isWin, int grade, int score );

	/// <summary>
	/// These are public fields, not events, so outside code can also assign one with =, which drops
	/// every other listener. Outside code can also call one directly and skip the null check.
	/// </summary>
	public static Action OnGameReady;
	public static Action OnGameStart;
	public static Action OnPlayerMove;
	public static Action OnBoardStable;
	public static Action OnShuffle;
	public static Action OnStartBonus;
	public static Action OnChangeRemainShadeForDisplay;
	public static Action<int> OnFinishCombo;
	public static Action<int> OnIncreaseCombo;
	/// <summary>
	/// Score travels as a long here but as an int in OnGameOver.
	/// </summary>
	public static Action<long> OnChangeScore;
	public static Action<int> OnChangeRemainMove;
	public static Action<float> OnChangeRemainTime;
	public static Action<int> OnChangeRemainCage;
	public static Action<int> OnChangeRemainCake;
	public static Action<int> OnChangeRemainChameleon;
	public static Action<int> OnChangeRemainIcing;
	public static Action<int> OnChangeRemainMystery;
	public static Action<int> OnChangeRemainPenguin;
	/// <summary>
	/// Each ForDisplay delegate has its own subscribers. Firing it does not fire the plain delegate
	/// of the same name, and the reverse holds too.
	/// </summary>
	public static Action<int> OnChangeRemainPenguinForDisplay;
	public static Action<int> OnChangeRemainPie;
	public static Action<int> OnChangeRemainSnow;
	public static Action<int> OnChangeRemainSnowman;
	public static Action<int> OnChangeRemainTimeBomb;
	public static Action<int> OnChangeYetiHealth;
	public static Action<Point> OnClickPanel;
	public static Action<Point> OnClickPiece;
	public static Action<BLOCKER_TYPE, int> OnCollectBlocker;
	public static Action<BLOCKER_TYPE, int> OnCollectBlockerForDisplay;
	public static Action<int, int> OnCollectJewel;
	public static Action<SJ_COMBINE_TYPE, int> OnCollectSpecialJewel;
	public static Action<TREASURE_TYPE, int> OnCollectTreasure;
	public static Action<TREASURE_TYPE, int> OnCollectTreasureForDisplay;
	/// <summary>
	/// Listeners of a cleared level get the Data.Level object itself, so they can read its record
	/// and save it through SaveContext.
	/// </summary>
	public static Action<Data.Level> OnClearedLevel;
	public static GameOverHandler OnGameOver;

	/// <summary>
	/// Every Fire method passes its arguments on unchanged, without checks. If a handler throws,
	/// the later handlers do not run and the exception leaves the Fire call.
	/// </summary>
	public static void FireOnGameReady() { if( OnGameReady != null ) OnGameReady(); }
	public static void FireOnGameStart() { if( OnGameStart != null ) OnGameStart(); }
	public static void FireOnPlayerMove() { if( OnPlayerMove != null ) OnPlayerMove(); }
	public static void FireOnBoardStable() { if( OnBoardStable != null ) OnBoardStable(); }
	public static void FireOnShuffle() { if( OnShuffle != null ) OnShuffle(); }
	public static void FireOnStartBonus() { if( OnStartBonus != null ) OnStartBonus(); }
	public static void FireOnChangeRemainShadeForDisplay() { if( OnChangeRemainShadeForDisplay != null ) OnChangeRemainShadeForDisplay(); }
	public static void FireOnFinishCombo( int comboCount ) { if( OnFinishCombo != null ) OnFinishCombo(comboCount); }
	public static void FireOnIncreaseCombo( int comboCount ) { if( OnIncreaseCombo != null ) OnIncreaseCombo(comboCount); }
	public static void FireOnChangeScore( long score ) { if( OnChangeScore != null ) OnChangeScore(score); }
	public static void FireOnChangeRemainMove( int remainMove ) { if( OnChangeRemainMove != null ) OnChangeRemainMove(remainMove); }
	public static void FireOnChangeRemainTime( float remainTime ) { if( OnChangeRemainTime != null ) OnChangeRemainTime(remainTime); }
	public static void FireOnChangeRemainCage( int cageCount ) { if( OnChangeRemainCage != null ) OnChangeRemainCage(cageCount); }
	public static void FireOnChangeRemainCake( int remainCount ) { if( OnChangeRemainCake != null ) OnChangeRemainCake(remainCount); }
	public static void FireOnChangeRemainChameleon( int remainCount ) { if( OnChangeRemainChameleon != null ) OnChangeRemainChameleon(remainCount); }
	public static void FireOnChangeRemainIcing( int icingCount ) { if( OnChangeRemainIcing != null ) OnChangeRemainIcing(icingCount); }
	public static void FireOnChangeRemainMystery( int mysteryCount ) { if( OnChangeRemainMystery != null ) OnChangeRemainMystery(mysteryCount); }
	public static void FireOnChangeRemainPenguin( int remainCount ) { if( OnChangeRemainPenguin != null ) OnChangeRemainPenguin(remainCount); }
	public static void FireOnChangeRemainPenguinForDisplay( int remainCount ) { if( OnChangeRemainPenguinForDisplay != null ) OnChangeRemainPenguinForDisplay(remainCount); }
	public static void FireOnChangeRemainPie( int remainCount ) { if( OnChangeRemainPie != null ) OnChangeRemainPie(remainCount); }
	public static void FireOnChangeRemainSnow( int snowCount ) { if( OnChangeRemainSnow != null ) OnChangeRemainSnow(snowCount); }
	public static void FireOnChangeRemainSnowman( int snowmanCount ) { if( OnChangeRemainSnowman != null ) OnChangeRemainSnowman(snowmanCount); }
	public static void FireOnChangeRemainTimeBomb( int timeBombCount ) { if( OnChangeRemainTimeBomb != null ) OnChangeRemainTimeBomb(timeBombCount); }
	public static void FireOnChangeYetiHealth( int health ) { if( OnChangeYetiHealth != null ) OnChangeYetiHealth(health); }
	public static void FireOnClickPanel( Point pt ) { if( OnClickPanel != null ) OnClickPanel(pt); }
	public static void FireOnClickPiece( Point pt ) { if( OnClickPiece != null ) OnClickPiece(pt); }
	public static void FireOnCollectBlocker( BLOCKER_TYPE type, int remainCount ) { if( OnCollectBlocker != null ) OnCollectBlocker(type, remainCount); }
	public static void FireOnCollectBlockerForDisplay( BLOCKER_TYPE type, int remainCount ) { if( OnCollectBlockerForDisplay != null ) OnCollectBlockerForDisplay(type, remainCount); }
	public static void FireOnCollectJewel( int index, int remainCount ) { if( OnCollectJewel != null ) OnCollectJewel(index, remainCount); }
	public static void FireOnCollectSpecialJewel( SJ_COMBINE_TYPE type, int remainCount ) { if( OnCollectSpecialJewel != null ) OnCollectSpecialJewel(type, remainCount); }
	public static void FireOnCollectTreasure( TREASURE_TYPE type, int remainCount ) { if( OnCollectTreasure != null ) OnCollectTreasure(type, remainCount); }
	public static void FireOnCollectTreasureForDisplay( TREASURE_TYPE type, int remainCount ) { if( OnCollectTreasureForDisplay != null ) OnCollectTreasureForDisplay(type, remainCount); }
	public static void FireOnClearedLevel( Data.Level level ) { if( OnClearedLevel != null ) OnClearedLevel(level); }
	/// <summary>
	/// With no subscriber it returns 0. With several, all of them run and the value of the last one
	/// in the invocation list comes back; the others' returns are lost.
	/// </summary>
	public static int FireOnGameOver( bool isWin, int grade, int score ) { return OnGameOver != null ? OnGameOver(isWin, grade, score) : 0; }
}

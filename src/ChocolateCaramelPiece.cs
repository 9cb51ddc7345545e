/*
 * Counts player moves while the board holds fewer of this blocker than the level's maximum, and
 * lets CanSpawn approve a spawn once that count reaches the level interval, the column is listed
 * and the count and quota rules allow it. A successful spawn sets a flag, and the next
 * board-stable event uses that flag to restart the move count. The per-turn spawn quota is
 * refilled on every stable board. A hit by anything other than a line, cross or bomb special turns
 * the cell into a snow panel that pops in with a scale tween.
 */
using UnityEngine;

public class ChocolateCaramelPiece : BlockerPiece
{
    private bool spawned;
    /// <summary>
    /// Moves counted toward the level's spawn interval; it is reset only on a stable board after a
    /// spawn.
    /// </summary>
    private int interval;
    /// <summary>
    /// Spawns still allowed before the next stable board; it is always refilled to at least 1.
    /// </summary>
    private int spawnableCount;

    public override BLOCKER_TYPE Type
    {
        get { return BLOCKER_TYPE.CHOCOLATE_CARAMEL; }
    }

    public override int AfterPieceIndex
    {
        get { return -1; }
    }

    private void OnEnable()
    {
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnPlayerMove += OnPlayerMove;
        JMFRelay.OnBoardStable += OnBoardStable;
    }

    private void OnDisable()
    {
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnPlayerMove -= OnPlayerMove;
        JMFRelay.OnBoardStable -= OnBoardStable;
    }

    private void OnGameReady()
    {
        spawned = false;
        interval = 0;
        spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
    }

    private void OnPlayerMove()
    {
        // Moves count only while the board is below the maximum, so a full board does not bank
        // moves toward the next spawn.
        if (ChocolateCaramel.TotalCount < JMFUtils.GM.CurrentLevel.blockerInfos[(int)Type].maxCount)
        {
            interval++;
        }
    }

    private void OnBoardStable()
    {
        // The quota is refilled whether or not a spawn happened; a spawnCount of 0 still gives 1.
        spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
        // The interval restarts only after a spawn, so moves keep adding up until a spawn
        // succeeds.
        if (spawned)
        {
            interval = 0;
            spawned = false;
        }
    }

    protected override void OnPieceDestroyed(Board bd, int prevColor) { }

    public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
    {
        if (!(hitPD is VerticalPiece) && !(hitPD is HorizontalPiece) && !(hitPD is XPiece) && !(hitPD is BombPiece))
        {
            gp.Owner.ResetPanel(GM.GetPanelType<SnowmanPanel>());
            Vector3 originlScale = gp.Owner.Panel.GO.transform.localScale;
            // The panel starts at a quarter of its scale and grows back over 0.5 seconds with an
            // overshoot ease.
            gp.Owner.Panel.GO.transform.localScale = originlScale * 0.25f;
            var tp = new Holoville.HOTween.TweenParms().Prop("localScale", originlScale).Ease(Holoville.HOTween.EaseType.EaseOutBack);
            Holoville.HOTween.HOTween.To(gp.Owner.Panel.GO.transform, 0.5f, tp);
            SnowmanPanel.IsCreatedThisTurn = false;
        }

        BMSoundHelper.Play("dounut_destroy");
        BlockCrash drop = BMPool.GetItem<BlockCrash>("BlockCrash");
        drop.ShowEffectHoneyBread(gp.Position);
        return 0.2f;
    }

    public override bool CanSpawn(Point pt)
    {
        int type = (int)Type;
        if (!JMFUtils.GM.CurrentLevel.blockerInfos[type].enable)
        {
            return false;
        }

        if (interval < JMFUtils.GM.CurrentLevel.blockerInfos[type].interval)
        {
            return false;
        }

        if (ChocolateCaramel.TotalCount >= Mathf.Max(1, JMFUtils.GM.CurrentLevel.blockerInfos[type].maxCount))
        {
            return false;
        }

        // A level with no blocker column list falls back to its default columns, and the level
        // object keeps that assignment.
        if (JMFUtils.GM.CurrentLevel.blockerSpawnColumn == null)
        {
            JMFUtils.GM.CurrentLevel.blockerSpawnColumn = JMFUtils.GM.CurrentLevel.defaultSpawnColumn;
        }

        bool listed = false;
        foreach (int i in JMFUtils.GM.CurrentLevel.blockerSpawnColumn)
        {
            if (i == pt.X)
            {
                listed = true;
                break;
            }
        }

        if (!listed)
        {
            return false;
        }

        // Below the minimum (at least 1), a spawn is forced even when the quota is used up, so
        // spawnableCount can go below zero; with minCount 0, an empty board still spawns one.
        if (ChocolateCaramel.TotalCount < Mathf.Max(1, JMFUtils.GM.CurrentLevel.blockerInfos[type].minCount))
        {
            // 최소 개수 보다 보드의 초코 개수가 작으면 무조건 생성.
            spawnableCount--;
            spawned = true;
            return true;
        }

        // Otherwise it spawns until the quota runs out: with spawnCount 2, two cells can spawn
        // before the next stable board.
        if (spawnableCount > 0)
        {
            spawnableCount--;
            spawned = true;
            return true;
        }

        return false;
    }
}

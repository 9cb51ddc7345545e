/*
 * Decides whether a sugar cookie blocker may spawn at a board point, using per-level limits looked
 * up by blocker type. Game-ready resets state, player moves advance a move counter, and
 * board-settle refills the spawn allowance and restarts the counter after a spawn.
 */
using System;
using UnityEngine;

public class SugarCookiePiece : BlockerPiece {

    /// <summary>
    /// Set by a successful CanSpawn and cleared on the next board settle, so the move counter
    /// restarts only after an actual spawn.
    /// </summary>
    bool spawned;
    int interval;
    
    /// <summary>
    /// Spawns still allowed before the board settles; refilled from spawnCount, floored at 1
    /// (spawnCount 0 gives 1).
    /// </summary>
    int spawnableCount;

    public SugarCookiePiece()
    {
    }

    public override BLOCKER_TYPE Type
    {
        get
        {
            return BLOCKER_TYPE.SUGAR_COOKIE;
        }
    }

    public override int AfterPieceIndex
    {
        get
        {
            return 0;
        }
    }
    
    void OnEnable() {
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnPlayerMove += OnPlayerMove;
        JMFRelay.OnBoardStable += OnBoardStable;
    }

    void OnDisable() {
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnPlayerMove -= OnPlayerMove;
        JMFRelay.OnBoardStable -= OnBoardStable;    
    }

    void OnGameReady()
    {
        spawned = false;
        interval = 0;
        spawnableCount = Mathf.Max(1,GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
    }

    void OnPlayerMove()
    {
        // Moves count only while the cookie total is below maxCount.
        if (SugarCookie.TotalCount < JMFUtils.GM.CurrentLevel.blockerInfos[(int)Type].maxCount) {
            interval++;
        }
    }

    void OnBoardStable()
    {
        spawnableCount = Mathf.Max(1, GM.CurrentLevel.blockerInfos[(int)Type].spawnCount);
        if (spawned) {
            interval = 0;
            spawned = false;
        }
    }

    protected override void OnPieceDestroyed(Board bd, int prevColor)
    {

    }

    public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD)
    {
        return 0.2f;
    }

    public override bool CanSpawn(Point pt)
    {
        int id = (int)Type;

        if (!JMFUtils.GM.CurrentLevel.blockerInfos[id].enable)
            return false;
        
        if (interval < JMFUtils.GM.CurrentLevel.blockerInfos[id].interval)
            return false;

        if (SugarCookie.TotalCount >= Mathf.Max(1, JMFUtils.GM.CurrentLevel.blockerInfos[id].maxCount))
            return false;
        
        // A null column list falls back to the default columns and is stored, so later calls reuse
        // it.
        if (JMFUtils.GM.CurrentLevel.blockerSpawnColumn == null)
        {
            JMFUtils.GM.CurrentLevel.blockerSpawnColumn = JMFUtils.GM.CurrentLevel.defaultSpawnColumn;
        }

        bool fit = false;
        foreach (int column in JMFUtils.GM.CurrentLevel.blockerSpawnColumn) {
            if (column == pt.X) {
                fit = true;
                break;
            }
        }

        if (!fit)
            return false;

        // Below the minimum, spawning succeeds even with no allowance left: minCount 2, total 1,
        // spawnableCount 0 returns true and leaves -1.
        if (SugarCookie.TotalCount < Mathf.Max(1,JMFUtils.GM.CurrentLevel.blockerInfos[id].minCount)) {
            spawnableCount--;
            
            spawned = true;

            return true;
        } else {
            if (spawnableCount > 0) {
                spawnableCount--;
            
                spawned = true;
            
                return true;
            }
        }

        return false;
    }
}

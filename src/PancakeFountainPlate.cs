/*
 * Lets a plate fire a one-shot pancake effect at most once per player move. Game ready, each
 * player move, or SetAvailableDestroy re-arms the effect. DestroyPanel spends the armed state on a
 * coroutine that hides a pancake, plays a sound, gives score and collection, and calls onComplete
 * before showing the pancake again. UpdatePanel creates and places the fountain only for the info
 * with Index 0. OnDisable returns the fountain to the pool.
 */
using UnityEngine;
public class PancakeFountainPlate : Panel
{
    public PancakeFountain pancakeFountain;
    private int moveCount = 0;
    /// <summary>
    /// Cleared when DestroyPanel starts the effect, so later calls in the same move skip straight
    /// to onComplete.
    /// </summary>
    bool canDestroy = false;
    void OnEnable()
    {
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnPlayerMove += OnPlayerMove;
    }
    void OnDisable()
    {
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnPlayerMove -= OnPlayerMove;
        if (pancakeFountain != null)
        {
            // Dropping the reference after pooling keeps UpdatePanel from abandoning the same
            // object again.
            BMPool.Abandon(pancakeFountain.gameObject);
            pancakeFountain = null;
        }
    }
    void OnGameReady()
    {
        moveCount = 0;
        canDestroy = true;
    }

    void OnPlayerMove()
    {
        moveCount++;
        canDestroy = true;
    }

    public void SetAvailableDestroy()
    {
        canDestroy = true;
    }

	public void DestroyPanel(BoardPanel bp, System.Action onComplete)
	{
        if (canDestroy)
        {
            StartCoroutine(PerformPower(bp, onComplete));
            // The coroutine runs up to its first yield inside StartCoroutine, so score is already
            // given when the flag clears.
            canDestroy = false;
        }
        else
        {
            // Unarmed calls still report completion at once so the caller's chain continues.
            if (onComplete != null) onComplete();
        }
    }

    System.Collections.IEnumerator PerformPower(BoardPanel bp, System.Action onComplete)
    {
        // Needs pancakeFountain to be set; the pancake stays hidden for one second in total.
        GameObject aniPancake = pancakeFountain.GetPancake();
        aniPancake.SetActive(false);
        BMSoundHelper.Play("snow_destroy", false, 1f);

        Vector3 pos = aniPancake.transform.position;
        Vector3 scorePos = bp.Owner.LocalPosition;
        // The score popup is offset from the owner's position by (0.74, 0.39).
        scorePos.x += 0.74f;
        scorePos.y += 0.39f;
        if (bp.PND.destroyScore > 0)
        {
            JMFUtils.GM.IncreaseScore(bp.PND.destroyScore, scorePos, 6);
        }
        JMFUtils.GM.CollectSnow(pos);

        yield return new WaitForSeconds(0.5f);

        // The caller resumes at 0.5 s; the pancake returns at 1.0 s, after the caller has moved
        // on.
        if (onComplete != null) onComplete();

        yield return new WaitForSeconds(0.5f);
        pancakeFountain.ShowPancake(aniPancake);
    }

    public override void UpdatePanel(object _info)
    {
        if (_info == null) return;

        PancakeFountainPlatePanel.Info info = _info as PancakeFountainPlatePanel.Info;

        // Only index 0 creates the fountain; any earlier one is pooled first so repeated updates
        // don't leave extra copies.
        if(info.Index == 0)
        {
            if (pancakeFountain != null)
                BMPool.Abandon(pancakeFountain.gameObject);

            pancakeFountain = BMPool.GetItem("PancakeFountain", JMFUtils.GM.transform).GetComponent<PancakeFountain>();
            pancakeFountain.Init();

            Vector3 tPos = JMFUtils.GM[PT.PT].Position;
            // With Size 1 the fountain sits 0.5 right of and 0.2 below the tracked position, and
            // 0.1 lower on z.
            tPos.x += JMFUtils.GM.Size * 0.5f;
            tPos.y -= JMFUtils.GM.Size * 0.2f;
            tPos.z -= 0.1f;
            pancakeFountain.transform.position = tPos;
        }
    }
}

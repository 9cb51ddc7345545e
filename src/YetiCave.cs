/*
 * Cave panel that picks its sprite by the panel info index. Index 0 also spawns a fresh Yeti from
 * the pool next to this panel, recycling any Yeti already present.
 */
using UnityEngine;

public class YetiCave : Panel
{
    SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    protected override void Init()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void UpdatePanel(object _info)
    {
        if (_info == null) return;

        CavePanel.Info info = _info as CavePanel.Info;
        spriteRenderer.sprite = sprites[info.Index];

        if (info.Index == 0)
        {
            if (Yeti.Current != null)
            {
                Yeti.Current.Recycle();
            }

            GameObject go = BMPool.GetItem("Yeti", JMFUtils.GM.transform);

            // The Yeti is placed relative to the PT.PT cell: half a cell right, a fifth of a cell
            // down and 10 units lower in z.
            Vector3 targetPos = JMFUtils.GM[PT.PT].Position;
            targetPos.x += JMFUtils.GM.Size * 0.5f;
            targetPos.y -= JMFUtils.GM.Size * 0.2f;
            targetPos.z -= 10;

            go.transform.position = targetPos;
        }
    }
}

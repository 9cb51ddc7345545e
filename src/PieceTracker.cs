/*
 * Turns mouse input on a piece into either a tap or a drag onto a neighbouring piece, tracked
 * through static fields shared by all pieces.
 */
using System;
using UnityEngine;

public class PieceTracker : MonoBehaviour
{
    /// <summary>
    /// Static, so a press on one piece is still seen when the pointer enters another.
    /// </summary>
    static Point dragOrigin;
    static bool isBeingDragged = false;
    public Point PT = new Point();

    void OnMouseEnter()
    {
        if (isBeingDragged && dragOrigin != PT)
        {
            if (JMFUtils.GM[dragOrigin].Neighbours.Contains(JMFUtils.GM[PT]))
                JMFUtils.GM.DragFromHere(dragOrigin, PT);
            // A drag ends on the first other piece entered, even when that piece is not a
            // neighbour.
            isBeingDragged = false;
        }
    }

    void OnMouseDown()
    {
        dragOrigin = PT;
        isBeingDragged = true;
        BlockCrash effect = BMPool.GetItem<BlockCrash>("BlockCrash");
        effect.ShowEffectTouch(JMFUtils.GM[PT].Position);
    }

    void OnMouseUp()
    {
        isBeingDragged = false;
    }

    void OnMouseUpAsButton()
    {
        isBeingDragged = false;
        JMFRelay.FireOnClickPiece(PT);
    }
}

/*
 * Scales the panel object on enable and reports taps on it with its board point.
 */
using UnityEngine;

public class PanelTracker : MonoBehaviour
{
    public Point PT = new Point();

    void OnEnable()
    {
        JMFUtils.autoScale(gameObject);
    }

    void OnMouseUpAsButton()
    {
        JMFRelay.FireOnClickPanel(PT);
    }
}

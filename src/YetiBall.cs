/*
 * Keeps a static count of YetiBall blocks that are currently enabled.
 */
using UnityEngine;

public class YetiBall : Block
{
    public static int TotalCount { get; private set; }

    void OnEnable()
    {
        TotalCount++;
    }

    void OnDisable()
    {
        TotalCount--;
    }
}

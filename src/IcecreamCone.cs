/*
 * Block type whose enabled instances are tallied in a shared static count.
 */
using UnityEngine;

public class IcecreamCone : Block
{
    public static int TotalCount{get; private set;}

    void OnEnable()
    {
        TotalCount++;
    }

    void OnDisable()
    { 
        TotalCount--;
    }
}

/*
 * Board block that keeps a static count of its currently enabled instances.
 */
using UnityEngine;

public class IcePop : Block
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

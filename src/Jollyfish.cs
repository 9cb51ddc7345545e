/*
 * Counts enabled instances in a static total, rising on enable and falling on disable.
 */
using UnityEngine;

public class Jollyfish : Block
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

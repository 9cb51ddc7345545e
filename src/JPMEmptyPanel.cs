/*
 * Panel subtype that adds no behaviour to its Panel base.
 */
using UnityEngine;

public class JPMEmptyPanel : Panel
{
    
}

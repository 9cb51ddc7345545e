/*
 * Component with no members beyond an empty constructor.
 */
using UnityEngine;

public class SolvingOrder : MonoBehaviour
{
    public SolvingOrder()
    {
    }

}

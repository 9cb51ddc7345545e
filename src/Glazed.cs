/*
 * Board block that keeps a static count of its enabled instances and can pop its sugar child in
 * from near-zero scale over 0.1 s.
 */
using UnityEngine;
using Holoville.HOTween;

public class Glazed : Block
{
    public static int TotalCount{get; private set;}

    public GameObject sugar;

    void OnEnable()
    {
        TotalCount++;
    }

    void OnDisable()
    { 
        TotalCount--;
    }

    public void ShowSugar()
    {
        sugar.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        HOTween.To(sugar.transform, 0.1f, "localScale", Vector3.one);
    }
}

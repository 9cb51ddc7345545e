/*
 * Contract for a named scene-transition effect that runs as a coroutine.
 */
using System;
using System.Collections;

public interface ITransition
{
    string Name
    {
        get;
    }

    IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene);
}

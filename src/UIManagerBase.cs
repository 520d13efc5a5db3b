using System.Collections;
using UnityEngine;

/// <summary>
/// Opens and closes a screen after a wait; the screens themselves are the derived manager's.
/// </summary>
public abstract class UIManagerBase : MonoBehaviour
{
    public void ToggleScreen(ScreenType screenType, bool toggle, float waitTime = 0)
    {
        StartCoroutine(WaitAndToggleScreen(screenType, toggle, waitTime));
    }

    protected abstract IEnumerator WaitAndToggleScreen(ScreenType screenType, bool toggle, float waitTime);
}

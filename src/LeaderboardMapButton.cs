/*
 * Leaderboard map button whose lifecycle and click handlers do no work.
 */
using UnityEngine;

public class LeaderboardMapButton : MonoBehaviour
{
    private void Awake()
    {
    }

    private void OnDestroy()
    {
        if (AppManager.isApplicationQuit) return;

    }


    public void OnClick()
    {

    }
}

/*
 * Shows the match type held by MatchSettings as a single enabled check image, and writes any newly
 * chosen type back to MatchSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeSelection : MonoBehaviour
{
    public Image[] _GameModeCheck;
    private void Start()
    {
        SetGameMode((int)FindObjectOfType<MatchSettings>()._MatchType);
        print((int)FindObjectOfType<MatchSettings>()._MatchType);
    }

    /// <summary>
    /// Enables only the check at index Code and casts the same int to MatchTypes; for example, Code
    /// 1 lights only _GameModeCheck[1].
    /// </summary>
    public void SetGameMode(int Code)
    {
        for (int i = 0; i < _GameModeCheck.Length; i++)
        {
            _GameModeCheck[i].enabled = i == Code;
        }

        FindObjectOfType<MatchSettings>()._MatchType = (MatchTypes)Code;
    }
}

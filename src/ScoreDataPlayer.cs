using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the score table. SetDataUI writes a name and five counters as text, and leaves
/// imgPlayer unchanged.
/// </summary>
public class ScoreDataPlayer : MonoBehaviour
{
    public Image  imgPlayer;
    public TextMeshProUGUI _nickName;
    public TextMeshProUGUI _KillsText;
    public TextMeshProUGUI _DamageText;
    public TextMeshProUGUI _AssistanceText;
    public TextMeshProUGUI _HeadshotText;
    public TextMeshProUGUI _DeathText;
    public void SetDataUI(string _Name, int _Kills, int _Damage, int _Assistance, int _HeadShot, int _Deaths)
    {
        _nickName.text = _Name;
        // Each number is written with int.ToString, using no formatting.
        _KillsText.text = _Kills.ToString();
        _DamageText.text = _Damage.ToString();
        _AssistanceText.text = _Assistance.ToString();
        _HeadshotText.text = _HeadShot.ToString();
        _DeathText.text = _Deaths.ToString();
    }
}

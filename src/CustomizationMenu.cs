/*
 * Shows one of three views and colors its tab label white. The menu resets to the first view each
 * time it is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationMenu : MonoBehaviour
{
    public GameObject[] _Views;
    public TextMeshProUGUI[] _ViewsButtonText;
    public Color _NotSelectedColor;

    private void OnEnable()
    {
        SetView(0);

    }
    public void SetView(int Code)
    {
        // The loop is fixed at three, so both arrays need at least three entries, and any entries
        // beyond the third are left untouched.
        for (int i = 0; i < 3; i++)
        {
            _Views[i].SetActive(i == Code);
            _ViewsButtonText[i].color = i == Code ? Color.white : _NotSelectedColor;
        }
    }

}

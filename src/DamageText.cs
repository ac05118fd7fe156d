/*
 * A floating damage label that turns toward the main camera when it starts. It shows either a
 * number split over two text fields or a single word.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour
{
    public TextMeshPro _FirstDigit;
    public TextMeshPro _SecondDigit;
    public TextMeshPro _DamageWord;
    void Start()
    {
        transform.LookAt(Camera.main.transform.position);
    }
    public void ShowDamageByNumber(int _Amount, Color _TextColor)
    {
        _FirstDigit.color = _TextColor;
        _SecondDigit.color = _TextColor;
        _DamageWord.gameObject.SetActive(false);
        _FirstDigit.gameObject.SetActive(true);
        _SecondDigit.gameObject.SetActive(true);
        // Above 9, the first field takes everything but the last digit. So 57 shows "5","7" and
        // 123 shows "12","3".
        if (_Amount > 9)
        {
            _FirstDigit.text = (_Amount / 10).ToString();
            _SecondDigit.text = (_Amount % 10).ToString();
        }
        else
        {
            // Single digits get a leading zero, so 7 shows as "0","7".
            _FirstDigit.text = "0";
            _SecondDigit.text = _Amount.ToString()[0].ToString();
        }
    }

    /// <summary>
    /// Hides both digit fields, so a word and a number never show together.
    /// </summary>
    public void ShowDamageByText(string _Text)
    {
        _DamageWord.gameObject.SetActive(true);
        _FirstDigit.gameObject.SetActive(false);
        _SecondDigit.gameObject.SetActive(false);
        _DamageWord.text = _Text;
    }
}

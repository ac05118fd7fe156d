/*
 * Gives a UI button press feedback. On pointer down it shrinks to 90% and tints the Images on
 * itself and its direct children with _CheckColor, keeping each Image's alpha. On release it
 * restores the scale and a white tint, then invokes the Button's onClick itself.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class ButtonEffect : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private List<Image> _CurrentImages;

    private Vector3 _OriginalSize;
    public Color _CheckColor;

    void Start()
    {
        // Only the root and its direct children are collected, so Images deeper in the hierarchy
        // are not tinted.
        _CurrentImages = new List<Image>();
        _CurrentImages.Add(GetComponent<Image>());
        for (int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).GetComponent<Image>())
            {
                _CurrentImages.Add(transform.GetChild(i).GetComponent<Image>());
            }
        }
        // The scale is captured once, and both press and release are computed from it, so repeated
        // presses do not shrink the button further.
        _OriginalSize = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = _OriginalSize * 0.9f;
        foreach (Image _Image in _CurrentImages)
        {
            _Image.color = new Color(_CheckColor.r, _CheckColor.g, _CheckColor.b, _Image.color.a);
        }
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = _OriginalSize;
        foreach (Image _Image in _CurrentImages)
        {
            _Image.color = new Color(1, 1, 1, _Image.color.a);
        }
        // Needs a Button component on the same object.
        GetComponent<Button>().onClick.Invoke();
    }

}

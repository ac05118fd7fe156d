using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FeedbackTests : EngineTest
{
    [Fact]
    public void ButtonFeedbackAndFpsText()
    {
        ButtonEffect effect = null;
        Image icon = null;
        Text fps = null;
        int clicks = 0;
        EngineHost.Build(() =>
        {
            GameObject button = new GameObject("Play");
            button.AddComponent<RectTransform>().localScale = new Vector3(2, 2, 2);
            button.AddComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            button.AddComponent<Button>().onClick.AddListener(() => clicks++);
            icon = new GameObject("Icon").AddComponent<Image>();
            icon.transform.SetParent(button.transform);
            effect = button.AddComponent<ButtonEffect>();
            effect._CheckColor = Color.yellow;
            fps = new GameObject("FPS").AddComponent<Text>();
            fps.gameObject.AddComponent<ShowFPS>().textFps = fps;
        });
        EngineHost.Step();
        Assert.Equal("50FPS", fps.text);

        Image image = effect.GetComponent<Image>();
        effect.OnPointerDown(new PointerEventData(null));
        Assert.Equal(new Vector3(1.8f, 1.8f, 1.8f), effect.transform.localScale);
        Assert.Equal((new Color(1, 0.92f, 0.016f, 0.5f), new Color(1, 0.92f, 0.016f, 1)), (image.color, icon.color));
        Assert.Equal(0, clicks);
        effect.OnPointerUp(new PointerEventData(null));
        Assert.Equal(new Vector3(2, 2, 2), effect.transform.localScale);
        Assert.Equal((new Color(1, 1, 1, 0.5f), Color.white), (image.color, icon.color));
        Assert.Equal(1, clicks);
    }
}

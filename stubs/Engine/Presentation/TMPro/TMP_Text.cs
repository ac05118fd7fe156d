// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro (TextMesh Pro text): keep the string and colour; draw nothing.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}

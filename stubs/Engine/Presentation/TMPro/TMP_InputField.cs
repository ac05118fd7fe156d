// Stand-in for TMPro.TMP_InputField (TextMesh Pro text entry): keeps the entered text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        private string textValue = "";

        public string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }
}

// Stand-in for UnityEngine.UI.Text (legacy UI text): keeps the string and colour; draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }
}

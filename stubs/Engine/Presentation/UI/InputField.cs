// Stand-in for UnityEngine.UI.InputField (legacy UI text entry): keeps the entered text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string textValue = "";

        public string text
        {
            get => textValue;
            set => textValue = value ?? "";
        }
    }
}

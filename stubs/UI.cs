// Stand-in for Unity's UI package (UnityEngine.UI): the text label, the image and the button, as
// far as the game sets them. Nothing is drawn; ToString says what a player would see.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        public override string ToString() { return "text \"" + text + "\""; }
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;

        public override string ToString() { return "image colour " + color; }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public override string ToString() { return interactable ? "button (interactable)" : "button (not interactable)"; }
    }
}

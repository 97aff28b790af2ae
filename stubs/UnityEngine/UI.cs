// Stand-in for Unity's UI: texts, images and buttons, holding what they show with no rendering.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        // Half the font size for each character.
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        [NonSerialized]
        public UnityEvent onClick = new UnityEvent();
    }
}

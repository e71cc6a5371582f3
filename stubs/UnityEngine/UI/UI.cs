// Stand-in for Unity's UI components Text, Image and Button (plain replacement written for this project; not Unity's code).
// Nothing is drawn: each keeps what the game sets. Adding one gives the object a RectTransform.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Behaviour
    {
        Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : Behaviour
    {
        bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick => m_OnClick;
    }
}

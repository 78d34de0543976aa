// Stand-in for the namespaces of Unity's own UI (UnityEngine.UI, UnityEngine.EventSystems), which the code names in
// usings only: the event system that decides what a pointer is over (nothing is drawn, so nothing is under it).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}

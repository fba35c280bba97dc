// Stand-in for UnityEngine.EventSystems: EventSystem, PointerEventData, the pointer handler interfaces and UIBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components, as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData() { }
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData() { }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        static EventSystem() { Host.onReset += () => systems.Clear(); }

        /// <summary>The last enabled EventSystem, or null.</summary>
        public static EventSystem current
        {
            get
            {
                for (int i = systems.Count - 1; i >= 0; i--)
                    if (systems[i] && systems[i].isActiveAndEnabled) return systems[i];
                return null;
            }
        }

        /// <summary>What IsPointerOverGameObject answers; the host sets it (false by default).</summary>
        public bool pointerOverGameObject { get; set; }

        public bool IsPointerOverGameObject() { return pointerOverGameObject; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverGameObject; }

        void OnEnable() { systems.Remove(this); systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        /// <summary>A pointer press and click on target, as the input module sends them: OnPointerDown to the
        /// first enabled IPointerDownHandler on target or its parents, then OnPointerClick likewise.
        /// Does nothing while no EventSystem is enabled or a CanvasGroup above blocks raycasts. True when some handler received the click.</summary>
        public static bool Click(GameObject target, PointerEventData data = null)
        {
            var es = current;
            if (es == null || target == null || !target.activeInHierarchy) return false;
            for (var t = target.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            if (data == null) data = new PointerEventData(es);
            data.pointerPress = target;
            var down = Handler<IPointerDownHandler>(target);
            if (down != null) down.OnPointerDown(data);
            var click = Handler<IPointerClickHandler>(target);
            if (click != null) click.OnPointerClick(data);
            return down != null || click != null;
        }

        static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) return c;
            return null;
        }
    }
}

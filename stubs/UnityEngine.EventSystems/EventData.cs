// Stand-in for UnityEngine.EventSystems event data (Unity UI): EventSystem, BaseEventData, PointerEventData.
namespace UnityEngine.EventSystems
{
    // The scene's event system: what event data belongs to. Nothing here feeds it input; the
    // start program and the tests hand pointer data to the handlers themselves.
    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    // One pointer's (touch or mouse) state, as the input module hands it to the handlers.
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
    }
}

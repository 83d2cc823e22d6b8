using UnityEngine;
using UnityEngine.EventSystems;

namespace Wooplex.Panels
{
    /// <summary>
    /// A panel is open while its object is active. The hooks OnInit, OnOpen, OnOpenEnd, OnClose,
    /// OnCloseEnd and PanelUpdate are the panels' own and are called by name.
    /// </summary>
    public class WooPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private bool isInitialized;

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        internal void Open()
        {
            gameObject.SetActive(true);

            if (!isInitialized)
            {
                isInitialized = true;
                Send("OnInit");
            }

            // Opening an open panel runs OnOpen and OnOpenEnd again.
            Send("OnOpen");
            Send("OnOpenEnd");
        }

        public void Close()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            Send("OnClose");
            gameObject.SetActive(false);
            Send("OnCloseEnd");
        }

        // Runs only while the panel's object is active, that is while it is open.
        private void Update()
        {
            Send("PanelUpdate");
        }

        private void Send(string hook)
        {
            SendMessage(hook, SendMessageOptions.DontRequireReceiver);
        }
    }
}

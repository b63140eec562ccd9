/*
 * Exposes a PageView to the inspector: it forwards the drag switch, turns OnPageChanged into a
 * UnityEvent, and offers ShowPage for animated jumps from UI events.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class PageViewController : MonoBehaviour
    {
        public PageView pageView;
        public UnityEvent onPageChange = new UnityEvent();

        public bool dragEnable
        {
            get { return pageView.dragEnable; }
            set { pageView.dragEnable = value; }
        }

        void Awake()
        {
            pageView.OnPageChanged += (PageView view) => onPageChange.Invoke();
        }

        public void ShowPage(int index)
        {
            pageView.GotoPage(index, true);
        }
    }
}

/*
 * Abstract menu base: Init hides the object, Open and Close toggle whether it is active, and
 * subclasses override them and call base. The CanvasGroup is fetched on first use and then cached.
 */
using UnityEngine;

namespace Welmenia
{
    public abstract class Menu : MonoBehaviour
    {
        CanvasGroup cachedGroup;
        protected CanvasGroup group
        {
            get
            {
                if (cachedGroup == null)
                {
                    cachedGroup = GetComponent<CanvasGroup>();
                }
                return cachedGroup;
            }
        }

        public virtual void Init()
        {
            gameObject.SetActive(false);
        }

        public virtual void Open()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

using UnityEngine;

namespace ArBookApp
{
    /// <summary>
    /// A screen is a camera on this object plus a canvas among its children, switched on and off
    /// together.
    /// </summary>
    public class UIView : MonoBehaviour
    {
        Canvas UICanvas;
        Camera UICamera;
        /// <summary>
        /// Subclasses overriding Awake must call base, or Show and Hide have no camera or canvas.
        /// </summary>
        public virtual void Awake()
        {
            UICamera = GetComponent<Camera>();
            UICanvas = GetComponentInChildren<Canvas>();
        }
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public virtual void Show()
        {
            UICamera.enabled = true;
            UICanvas.enabled = true;
        }

        public virtual void Hide()
        {
            UICamera.enabled = false;
            UICanvas.enabled = false;

        }
    }
}

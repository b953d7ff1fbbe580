/*
 * Drives the displayed model's motion: a slow endless DOTween spin around the world up axis,
 * one-finger drag to rotate by hand, and two-finger pinch to scale. Dragging kills the spin and
 * lifting a finger restarts it. BookManager also starts and stops the spin as models are loaded
 * and unloaded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using UnityEngine.Assertions;


namespace ArBookApp
{
    public class Object_Book : MonoBehaviour
    {
        public BookObject _CurrentObject;
        public float perspectiveZoomSpeed = 0.005f;        // The rate of change of the field of view in perspective mode.
        public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            #region RotationTouch
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                // Drags while the finger is over a UI element are ignored, so scrolling the object
                // list does not turn the model.
                if (touch.phase == TouchPhase.Moved && !EventSystem.current.IsPointerOverGameObject(0))
                {
                    if (DOTween.IsTweening(transform))
                        transform.DOKill();
                    float deltaX = 1f * touch.deltaPosition.x;
                    float deltaY = 1f * touch.deltaPosition.y;
                    // One pixel of drag turns the model one degree: vertical motion tilts it about
                    // world X, and horizontal motion turns it about world Y in the opposite sense.
                    transform.Rotate(deltaY, -deltaX, 0, Space.World);
                }
            }
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended && !EventSystem.current.IsPointerOverGameObject())
            {
                StartRotating();
            }
            #endregion

            #region ZoomingTouch
            if (Input.touchCount == 2)
            {
                Touch firstTouch = Input.GetTouch(0);
                Touch secondTouch = Input.GetTouch(1);

                Vector2 firstTouchPrevPos = firstTouch.position - firstTouch.deltaPosition;
                Vector2 secondTouchPrevPos = secondTouch.position - secondTouch.deltaPosition;

                float prevTouchDeltaMag = (firstTouchPrevPos - secondTouchPrevPos).magnitude;
                float touchDeltaMag = (firstTouch.position - secondTouch.position).magnitude;

                // This value is positive when the fingers move together, so the model shrinks.
                // E.g. spreading the fingers from 200 to 220 px gives -20; with deltaTime 0.02 the
                // scale grows by 0.005 × 20 × 0.02 = 0.002 per axis, and is then clamped to
                // 0.5–1.5.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                gameObject.transform.localScale -= Vector3.one * perspectiveZoomSpeed * deltaMagnitudeDiff * Time.deltaTime;
                transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x, 0.5f, 1.5f),
                    Mathf.Clamp(transform.localScale.y, 0.5f, 1.5f), Mathf.Clamp(transform.localScale.z, 0.5f, 1.5f));
            }
            #endregion
        }

        public void StartRotating()
        {
            // Any running spin is killed first so tweens never stack; the new spin adds 360° every
            // 15 s (24° per second) and loops forever.
            StopRotating();
            transform.DORotate(Vector3.up * 360, 15, RotateMode.WorldAxisAdd).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
        }
        public void StopRotating()
        {
            transform.DOKill();
        }
    }
}

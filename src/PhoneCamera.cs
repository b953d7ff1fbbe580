/*
 * Shows the rear camera feed on a full-screen RawImage. Start picks the first device that is not
 * front-facing and starts it. Update keeps the image's aspect ratio, vertical flip and rotation in
 * step with the feed.
 */
using UnityEngine;
using UnityEngine.UI;


public class PhoneCamera : MonoBehaviour
{
    private bool CamAvailable;
    private WebCamTexture backCamera;
    public Texture DefaultBack;
    public RawImage Background;
    public AspectRatioFitter fit;
    // Start is called before the first frame update
    void Start()
    {
        DefaultBack = Background.texture;
        WebCamDevice[] devices = WebCamTexture.devices;

        // With no camera, or with no rear camera, CamAvailable stays false, Update skips all work
        // and the original background texture stays.
        if (devices.Length == 0)
        {
            Debug.Log("No Camera");
            CamAvailable = false;
            return;
        }

        for (int i = 0; i < devices.Length; i++)
        {
            if (!devices[i].isFrontFacing)
            {
                backCamera = new WebCamTexture(devices[i].name, Screen.width, Screen.height);
                break;
            }
        }
        if (backCamera == null)
        {
            Debug.Log("Lauda nai mila");
            return;
        }
        backCamera.Play();
        Background.texture = backCamera;
        CamAvailable = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!CamAvailable)
            return;
        // E.g. a 1280×720 feed gives a ratio of 1.78, and a feed reporting a 90° rotation is
        // turned by -90°.
        float ratio = (float)backCamera.width / backCamera.height;
        fit.aspectRatio = ratio;

        float scaleY = backCamera.videoVerticallyMirrored ? -1f : 1f;
        Background.rectTransform.localScale = new Vector3(1f, scaleY, 1f);

        int Orient = -backCamera.videoRotationAngle;
        Background.rectTransform.localEulerAngles = new Vector3(0, 0, Orient);
    }

    void OnDestroy()
    {
        if (backCamera != null)
            backCamera.Stop();
    }
}

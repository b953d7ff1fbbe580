/*
 * Switches the live camera backdrop on and off by toggling the BG object together with the
 * PhoneCamera component on this same GameObject.
 */
using UnityEngine;

namespace ArBookApp
{
    public class BackgroundManager : MonoBehaviour
    {
        public GameObject BG;

        public void ShowCameraBg()
        {
            BG.SetActive(true);
            GetComponent<PhoneCamera>().enabled = true;
        }

        public void HideCameraBg()
        {
            BG.SetActive(false);
            GetComponent<PhoneCamera>().enabled = false;
        }
    }
}

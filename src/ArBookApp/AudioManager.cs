/*
 * Plays a model's narration clip through one shared AudioSource after a one-second delay. The
 * delay coroutine is kept in _ClipCorutine so StopPlaying can cancel a clip that has not started
 * yet and also stop the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ArBookApp
{
    public class AudioManager : MonoBehaviour
    {
        public AudioSource _MainSource;
        public Coroutine _ClipCorutine;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public void PlayAudioClipForModel(AudioClip _clipToBePlayed)
        {
            _MainSource.PlayOneShot(_clipToBePlayed, 1);
        }
        public void StopPlaying()
        {
            StopCoroutine(_ClipCorutine);
            _MainSource.Stop();
        }
        public IEnumerator PlayClipDelay(AudioClip _clip)
        {
            yield return new WaitForSeconds(1);
            PlayAudioClipForModel(_clip);
        }
    }
}

/*
 * Plays clips picked by index from one shared array on three sources. The first source restarts on
 * every call, the second starts only when it is idle, and the third plays one-shots that can
 * overlap.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour {
	public AudioClip[] clips;
	public AudioSource primaryAudio;
	public AudioSource secondaryAudio;
	public AudioSource thirdAudio;
	int primaryClipIndex = -1;
	int secondaryClipIndex = -1;
       
    public void PlayPrimary(int clipIndex)
    {
        // The clip is reassigned only when the index changes; both cached indices start at -1 (none).
        if (clipIndex != primaryClipIndex) {
            primaryClipIndex = clipIndex;
            primaryAudio.clip = clips[primaryClipIndex];
        }
        
        primaryAudio.Play();
    }
	
    public void PlaySecondary(int clipIndex)
    {
        if (clipIndex != secondaryClipIndex) {
            secondaryClipIndex = clipIndex;
            secondaryAudio.clip = clips [secondaryClipIndex];
        }
        
        // Unlike PlayPrimary, a call made while this source is still playing does not restart it.
        if (!secondaryAudio.isPlaying) {
            secondaryAudio.Play();
        }
    }
	
    public void PlayThird(int clipIndex)
    {
        // PlayOneShot leaves the source's assigned clip unchanged and does not cut off earlier
        // one-shots.
        thirdAudio.PlayOneShot(clips[clipIndex]);
    }
}

/*
 * Plays the voice clip whose index an animation event names, through this object's AudioSource if
 * it has one or else through AudioManager, then reports that index to onChanage, and reports -1
 * when the animation sends "over".
 */
using System;
using UnityEngine;

public class AnimationAudios : MonoBehaviour
{
    public AudioClip[] clips;
    public Action<int> onChanage;

    // animation event: the index of the dialog line's clip
    void PlayAudio(string index)
    {
        int i = int.Parse(index);
        AudioSource source = GetComponent<AudioSource>();
        if (source)
        {
            source.PlayOneShot(clips[i]);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect(clips[i]);
        }
        if (onChanage != null)
        {
            onChanage(i);
        }
    }

    void OnAnimationEvent(string value)
    {
        if (value == "over" && onChanage != null)
        {
            onChanage(-1);
        }
    }
}

/*
 * Extension methods that give an AudioSource or a tk2dButton an AudioObserver component, reusing
 * one already on the GameObject instead of adding a second.
 */
using UnityEngine;
using ObserverPattern;

//-------------------------------------------------------------------------------------------------

public static class AudioSourceExtensionsForAudioObserver
{
    public static AudioObserver
    RegisterAudioObserver( this AudioSource source )
    {
        // Repeated calls return the same component.
        AudioObserver observer = source.gameObject.GetComponent<AudioObserver>();
        if( null == observer )
        {
            observer = source.gameObject.AddComponent<AudioObserver>();
        }
        return observer;
    }

} // end static class AudioSourceExtensionsForAudioObserver

//-------------------------------------------------------------------------------------------------

public static class tk2dButtonExtensionsForAudioObserver
{
    public static AudioObserver
    RegisterAudioObserver( this tk2dButton button, AudioClip buttonPressedSound )
    {
        // An existing press sound on the button is kept; the argument only fills an empty slot,
        // and a null argument changes nothing.
        if ( null == button.buttonPressedSound && null != buttonPressedSound )
        {
            button.buttonPressedSound = buttonPressedSound;
        }

        if ( null == button.audio )
        {
            // Adds an AudioSource by type name when the GameObject lacks one.
            button.gameObject.AddComponent("AudioSource");
        }

        AudioObserver observer = button.GetComponent<AudioObserver>();
        if( null == observer )
        {
            observer = button.gameObject.AddComponent<AudioObserver>();

        }
        return observer;
    }

} // end static class tk2dButtonExtensionsForAudioObserver

/*
 * Main-menu controller that lists the screen's supported resolutions in a dropdown, applies the
 * one chosen, and loads scene 1 on Play. Volume and mute choices are kept in static fields, which
 * outlive scene loads. setVolume is attached to sceneLoaded. When the new scene is in, it gives
 * every Music-tagged and Sounds-tagged AudioSource the stored volume, or 0 when muted.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private void Awake()
    {
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            Resolution resolution = Screen.resolutions[i];
            resDropdown.options.Add(new Dropdown.OptionData($"{resolution.width}X{resolution.height}"));
            if (resolution.Equals(Screen.currentResolution))
            {
                // Each dropdown index equals its Screen.resolutions index, which setResolution
                // relies on to map the choice back.
                resDropdown.value = i;
            }
        }
        // The sliders start from the static values, so returning to the menu shows the last
        // choices.
        musicSlider.value = musicVolume;
        soundsSlider.value = SFXVolume;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Play()
    {
        musicVolume = musicSlider.value;
        SFXVolume = soundsSlider.value;
        SceneManager.LoadScene(1);
        // The handler is added after LoadScene is requested; the load finishes later, so the
        // handler still runs for that scene.
        SceneManager.sceneLoaded += setVolume;
    }

    public void MuteMusic()
    {
        muteMusic = !muteMusic;
    }

    public void MuteSFX()
    {
        muteSFX = !muteSFX;
    }

    public void setResolution()
    {
        Resolution resolution = Screen.resolutions[resDropdown.value];
        Screen.SetResolution(resolution.width, resolution.height, fullscreenToggle.isOn);
    }
    
    public static void setVolume(Scene scene, LoadSceneMode mode)
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Music");
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].GetComponent<AudioSource>().volume = muteMusic ? 0f : musicVolume;
            Debug.Log(objects[i].name + "Desired: " + musicVolume + ", Outcome: " + GameObject.FindGameObjectWithTag("Sounds").GetComponent<AudioSource>().volume);
        }
        objects = GameObject.FindGameObjectsWithTag("Sounds");
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].GetComponent<AudioSource>().volume = muteSFX ? 0f : SFXVolume;
            Debug.Log(objects[i].name + "Desired: " + musicVolume + ", Outcome: " + GameObject.FindGameObjectWithTag("Sounds").GetComponent<AudioSource>().volume);
        }
    }

    public static bool muteMusic = false;
    public static float musicVolume = .5f;
    public static bool muteSFX = false;
    public static float SFXVolume = .5f;
    public Slider musicSlider;
    public Slider soundsSlider;
    public Dropdown resDropdown;
    public Toggle fullscreenToggle;
}

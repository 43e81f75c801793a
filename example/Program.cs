// The start: does Unity's part for one session. It loads the main menu and plays through the game as a user would,
// with the calls that the UI's buttons, sliders and dropdown make, and prints what each step produced.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        // Seeding makes the spawners' Random.Range draws repeat, so each run prints the same game.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        // LoadScene only records the index. The menu is built at the end of the next Engine.Frame,
        // so that frame has to run before Scenes.menu is read.
        SceneManager.LoadScene(0);
        Engine.Frame();
        MainMenu menu = Scenes.menu;
        Console.WriteLine($"Resolutions: {string.Join(", ", menu.resDropdown.options.Select(o => o.text))}; selected {menu.resDropdown.options[menu.resDropdown.value].text}");
        menu.musicSlider.value = 0.8f;
        menu.soundsSlider.value = 0.3f;
        menu.MuteSFX();
        menu.resDropdown.value = 0;
        menu.fullscreenToggle.isOn = true;
        // Setting the fields above runs no listeners, so setResolution is called by hand to apply
        // them.
        menu.setResolution();
        Console.WriteLine($"Resolution {Screen.currentResolution.width}x{Screen.currentResolution.height}, fullscreen {Screen.fullScreen}");
        menu.Play();
        Engine.Frame();
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().buildIndex}: music volume {Volume("Music")}, sounds volume {Volume("Sounds")} (sounds muted)");

        Console.WriteLine("Shooting beside the home");
        // Mouse turns world offsets into screen pixels at the current resolution, so it is called
        // only after setResolution. (3, 0) is three world units right of the camera.
        Input.mousePosition = Scenes.Mouse(3f, 0f);
        Input.held.Add(KeyCode.Mouse0);
        Play(25f);
        Console.WriteLine("Resting at the home");
        Input.mousePosition = Scenes.Mouse(0f, 0f);
        Play(3f);
        Console.WriteLine($"Safe {Player.Instance.safe}, heal sound playing {Player.Instance.source.isPlaying}; letting go");
        Input.mousePosition = Scenes.Mouse(-6f, -4f);
        Input.held.Clear();
        // Frames run one simulated second at a time, so this loop stops only once Score reports
        // gameOver.
        while (!Score.instance.gameOver)
        {
            Play(1f);
        }
        Play(3f);
        Console.WriteLine($"Game over: \"{Score.instance.scoreText.text}\"; kept high score {PlayerPrefs.GetInt("HighScore")}; enemies left {Player.Instance.CurrentEnemies.Count}");

        Scenes.retry.ChangeScene();
        Engine.Frame();
        Console.WriteLine($"Retry, scene {SceneManager.GetActiveScene().buildIndex}: \"{Score.instance.scoreText.text}\"");
        Scenes.toMenu.ChangeScene();
        Engine.Frame();
        Console.WriteLine($"Menu, scene {SceneManager.GetActiveScene().buildIndex}");
        Scenes.menu.Quit();
        // Quit only sets a flag, and Frame reports it by returning false at the end of the frame.
        if (!Engine.Frame())
        {
            Console.WriteLine("Quit: the run ends");
        }
    }

    private static float Volume(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<AudioSource>().volume;

    private static void Play(float seconds)
    {
        // With deltaTime fixed at 0.02, a second is about 50 frames. Play(25f) runs some 1250
        // frames, and frame % 50 prints roughly once per simulated second.
        for (int frame = 1; frame <= seconds / Time.deltaTime; frame++)
        {
            Engine.Frame();
            if (frame % 50 == 0)
            {
                Health home = Home.Instance.GetComponent<Health>();
                Health player = Player.Instance.GetComponent<Health>();
                Console.WriteLine($"t={Time.time:0.0}s score {Score.instance.score}, home {home.health:0}, player {player.health:0}, enemies {Player.Instance.CurrentEnemies.Count}, bullet damage {Player.Instance.bullet.damage}");
            }
        }
    }
}

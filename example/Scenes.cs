// The host's part that Unity plays for the scripts: the three scenes, built in code from the real
// scripts as the editor would hold them, and the player's input, one command a line. The example
// program and the tests both drive the game through here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const float Frame = 1 / 60f;

    // The Game scene's sword stack, and the swords that the hammer head overlaps while it is down.
    public static readonly List<Cd_Sword> Swords = new List<Cd_Sword>();
    static Cd_Sword[] overlapped = new Cd_Sword[0];

    public static void Register()
    {
        Host.buildSettings["Menu"] = Menu;
        Host.buildSettings["Game"] = Game;
        Host.buildSettings["Noise"] = Noise;
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void Menu()
    {
        Add<Text>("High score").gameObject.AddComponent<Cd_GetHighScore>();
        Add<AudioSource>("Music player").gameObject.AddComponent<Cd_MusicPlayer>().song = new AudioClip { name = "Song" };
        var sfx = Add<AudioSource>("SFX player");
        sfx.clip = new AudioClip { name = "Strike" };
        sfx.gameObject.AddComponent<Cd_SFXPlayer>();
        Add<Cd_SceneSwitcher>("Buttons");
    }

    static void Game()
    {
        var main = Add<Cd_MainGame>("Main game");
        main.scoreText = Add<Text>("Score");
        main.scoreText.text = "0";
        main.lastScoreText = Add<Text>("Last");
        main.averageScore = Add<Text>("Average");
        main.lastScoreText.text = main.averageScore.text = "0%";
        main.timerBar = new GameObject("Timer bar");
        main.timerBar.transform.localScale = new Vector2(0, 1);
        main.topSpeedLine = Add<ParticleSystem>("Top speed line");
        main.botSpeedLine = Add<ParticleSystem>("Bottom speed line");
        main.baseScore = 100;
        main.timer = 10;
        main.speed = 1;

        var hammerMan = Add<Animator>("Hammer man");
        hammerMan.gameObject.AddComponent<Cd_HammerAnimEvents>();
        main.hammer = Add<Cd_Hammer>("Hammer head");
        main.hammer.transform.SetParent(hammerMan.transform);
        main.hammer.strikeEffect = Add<SpriteRenderer>("Strike effect").gameObject;
        main.hammer.sparksEffect = Host.Prefab(Add<Cd_SparksEffect>("Sparks").gameObject);

        // Stacked at x = 0, under the hammer's path.
        Swords.Clear();
        for (int order = 0; order < 3; order++)
        {
            var sword = Add<Cd_Sword>("Sword " + order);
            sword.gameObject.tag = "Sword";
            sword.gameObject.AddComponent<Collider2D>();
            sword.SetOrder(order);
            Swords.Add(sword);
        }
        Add<Cd_SceneSwitcher>("Buttons");
    }

    static void Noise()
    {
        Add<Animator>("Hammer man").gameObject.AddComponent<Cd_HammerManAnim>();
        Add<Cd_SceneSwitcher>("Buttons");
    }

    // The strike button: the hammer head comes down x units to the side of the stack.
    public static void Strike(float x)
    {
        var hammer = Object.FindObjectOfType<Cd_Hammer>();
        hammer.transform.position = new Vector3(x, 0, 0);
        overlapped = Swords.Where(s => Math.Abs(s.transform.position.x - x) < 1).ToArray();
        Touch(hammer, "OnTriggerEnter2D", overlapped);
        hammer.hitTopSword();
    }

    // The hammer rises: the swords leave its trigger and the clip's finishStrike event fires.
    public static void Rise()
    {
        var hammer = Object.FindObjectOfType<Cd_Hammer>();
        Touch(hammer, "OnTriggerExit2D", overlapped);
        hammer.transform.parent.gameObject.SendMessage("finishStrike");
    }

    // Delivers a trigger message (OnTriggerEnter2D or OnTriggerExit2D) to the hammer head for each sword.
    public static void Touch(Cd_Hammer hammer, string message, params Cd_Sword[] swords)
    {
        foreach (var sword in swords)
        {
            hammer.gameObject.SendMessage(message, sword.GetComponent<Collider2D>());
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Host.RunFrame(Frame);
        }
    }

    // Runs one command (scene NAME, tap X, wait S, swing on|off), then a frame, and tells what the
    // screen shows.
    public static string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var argument = words.ElementAtOrDefault(1) ?? "";
        float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var number);
        var hammerMan = Object.FindObjectOfType<Cd_HammerManAnim>();
        switch (words.ElementAtOrDefault(0))
        {
            case "scene":
                Object.FindObjectOfType<Cd_SceneSwitcher>().GoToScene(argument);
                break;
            case "tap" when Object.FindObjectOfType<Cd_MainGame>() != null:
                Strike(number);
                Host.RunFrame(Frame);
                Rise();
                break;
            case "wait":
                Wait(number);
                break;
            case "swing" when hammerMan != null:
                hammerMan.setIsSwing(argument == "on");
                break;
            case "tap":
            case "swing":
                return "Not on this screen: " + command;
            default:
                return "Unknown command: " + command;
        }
        Host.RunFrame(Frame);
        return Screen();
    }

    public static string Screen()
    {
        var main = Object.FindObjectOfType<Cd_MainGame>();
        var hammerMan = Object.FindObjectOfType<Cd_HammerManAnim>();
        if (main != null)
        {
            var pitch = Cd_SFXPlayer.SFXPlayer.GetComponent<AudioSource>().pitch;
            return $"Game: score {main.scoreText.text}, last {main.lastScoreText.text}, average {main.averageScore.text}, " +
                $"timer {main.timerBar.transform.localScale.x:F2}, speed {main.speed:F2}, pitch {pitch:F2}, sparks {main.hammer.strikeEffect.transform.childCount}";
        }
        if (hammerMan != null)
        {
            return "Noise: isSwing " + hammerMan.GetComponent<Animator>().GetBool("isSwing");
        }
        var playing = Cd_MusicPlayer.MusicPlayer.source.isPlaying ? "playing" : "stopped";
        return $"Menu: high score {Object.FindObjectOfType<Cd_GetHighScore>().scoreText.text}, song {playing}";
    }
}

// One short test for each job in shared/jobs.md, through the real scripts as the example's scenes
// join them and driven the way the host drives them.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    // The stand-in's state is static: each test starts on a fresh Menu.
    protected GameTest()
    {
        // Reset also destroys the players kept by DontDestroyOnLoad, but the static MusicPlayer
        // and SFXPlayer fields outlive it. Clearing them lets the new Menu's players take those
        // places, instead of finding an old one there and destroying themselves.
        Host.Reset();
        Cd_MusicPlayer.MusicPlayer = null;
        Cd_SFXPlayer.SFXPlayer = null;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // One frame runs Start on the Menu's behaviours, so each test begins with the song already
        // playing.
        Host.RunFrame(Scenes.Frame);
    }

    protected static Cd_MainGame Game()
    {
        // Run loads the scene and then runs a frame, so the Game behaviours have started before a
        // test reads their fields.
        Scenes.Run("scene Game");
        return Object.FindObjectOfType<Cd_MainGame>();
    }

    protected static AudioSource Sound => Cd_SFXPlayer.SFXPlayer.GetComponent<AudioSource>();
}

public class JobTests : GameTest
{
    [Fact]
    public void StrikeScoresTheTopSword()
    {
        var main = Game();
        var effect = main.hammer.strikeEffect;

        // A strike at 0.3 overlaps all three swords stacked at x = 0, but only the top one, sword
        // 0, is scored. Accuracy here is 0.85, the speed goes from 1 to 1.05, and 89 fits 100 ×
        // 0.85 × 1.05 = 89.25 cut to a whole number.
        Scenes.Strike(0.3f);

        Assert.Equal("89", main.scoreText.text);
        Assert.Equal((true, false), (Scenes.Swords[0].isStriked, Scenes.Swords[1].isStriked));
        Assert.Equal(1.05f, main.hammer.anim.speed, 4);
        Assert.Equal(main.hammer.anim.speed, main.speed);
        Assert.True(main.hammer.anim.GetBool("isStrike"));
        // The strike effect moves to the strike's x and holds one spark clone as its child.
        Assert.Equal((0.3f, 1), (effect.transform.position.x, effect.transform.childCount));
        Assert.True(Sound.isPlaying);
        Assert.Equal(0.79f, Sound.pitch, 2);
        Scenes.Rise();
        // Half a second after the strike, the effect's alpha has faded to about half. The next
        // strike sets it back near full.
        Scenes.Wait(0.5f);
        Assert.InRange(effect.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Scenes.Strike(0.3f);
        Assert.InRange(effect.GetComponent<SpriteRenderer>().color.a, 0.98f, 1f);
    }

    [Fact]
    public void MissEndsAnEmptySessionOrCostsASecond()
    {
        var main = Game();

        // A miss before any hit ends the empty session, leaves both labels at 0% and sets the
        // pitch to 1.5.
        Scenes.Run("tap 3");
        Assert.Equal(("0%", "0%", 1.5f), (main.lastScoreText.text, main.averageScore.text, Sound.pitch));

        Scenes.Run("tap 0");
        var before = main.currTimer;
        // After one perfect hit (score 110 at speed 1.1), the miss takes a second off the timer,
        // shows 0.00% as the last result and averages 100% and 0% to 50.00%.
        Scenes.Strike(3);
        Assert.Equal(before - 1, main.currTimer, 4);
        Assert.Equal(("110", "0.00%", "50.00%"), (main.scoreText.text, main.lastScoreText.text, main.averageScore.text));
    }

    [Fact]
    public void TimerDrainsBySpeedThenEndsTheSession()
    {
        var main = Game();
        Scenes.Run("tap 0");
        var before = main.currTimer;
        // The tap ran two frames, so a little time has already drained from the full 10.
        Assert.InRange(before, 9.9f, 10f);

        // The timer drains at the current speed, 1.1 after the perfect hit, so one second costs
        // 1.1. The bar's x scale is the time left over the full 10.
        Scenes.Wait(1);
        Assert.Equal(before - 1.1f, main.currTimer, 1);
        Assert.Equal(main.currTimer / 10, main.timerBar.transform.localScale.x, 4);

        // Nine more seconds empty the timer and end the session. The score label keeps 110, the
        // labels reset to 0%, the speed returns to 1 and the speed lines go back to a rate of -5.
        // The next tap starts a fresh session, which again scores 110.
        Scenes.Wait(9);
        Assert.Equal(("110", "0%", "0%"), (main.scoreText.text, main.lastScoreText.text, main.averageScore.text));
        Assert.Equal((1f, 1f, 0f, -5f), (main.speed, main.hammer.anim.speed, main.timerBar.transform.localScale.x, main.topSpeedLine.emission.rateOverTime));
        Scenes.Run("tap 0");
        Assert.Equal("110", main.scoreText.text);
    }

    [Fact]
    public void SpeedLinesFollowTheSpeed()
    {
        var main = Game();

        // At speed 2, both lines get an x velocity multiplier of 25 and an emission rate of 5.
        main.updateSpeedLine(2);

        foreach (var line in new[] { main.topSpeedLine, main.botSpeedLine })
        {
            Assert.Equal((25f, 5f), (line.velocityOverLifetime.xMultiplier, line.emission.rateOverTime));
        }
    }

    [Fact]
    public void LabelsShowTheLastAndAverageAccuracy()
    {
        var main = Game();

        // Offsets 0.3 and 0.05 give accuracies of 85% and 97.5%. The last label shows 97.50%, and
        // the average is (85 + 97.5) / 2 = 91.25%.
        Scenes.Run("tap 0.3");
        Scenes.Run("tap 0.05");

        Assert.Equal(("97.50%", "91.25%"), (main.lastScoreText.text, main.averageScore.text));
    }

    [Fact]
    public void HighScoreIsSavedAndShownOnTheMenu()
    {
        Assert.Equal("Menu: high score 0, song playing", Scenes.Screen());
        Game();

        Scenes.Run("tap 0.3");
        // The 89 is stored under highScore right after the hit, before the session ends, and the
        // Menu's label reads it back after the scene change.
        Assert.Equal(89, PlayerPrefs.GetInt("highScore", 0));

        Assert.Equal("Menu: high score 89, song playing", Scenes.Run("scene Menu"));
    }

    [Fact]
    public void AnimationEventsClearIsStrike()
    {
        var main = Game();

        Scenes.Strike(0.3f);
        // Rise sends finishStrike to the hammer man. The second strike checks that
        // finishedStriking, sent straight to the hammer head, also clears isStrike.
        Scenes.Rise();
        Assert.False(main.hammer.anim.GetBool("isStrike"));

        Scenes.Strike(0.3f);
        main.hammer.gameObject.SendMessage("finishedStriking");
        Assert.False(main.hammer.anim.GetBool("isStrike"));
    }

    [Fact]
    public void SwingButtonSetsIsSwing()
    {
        Scenes.Run("scene Noise");

        Assert.Equal("Noise: isSwing True", Scenes.Run("swing on"));
        Assert.Equal("Noise: isSwing False", Scenes.Run("swing off"));
    }

    [Fact]
    public void MusicPlaysOnceAcrossScenesAndRestarts()
    {
        var music = Cd_MusicPlayer.MusicPlayer;
        Assert.Equal(("Song", true, true), (music.source.clip.name, music.source.loop, music.source.isPlaying));

        Scenes.Run("scene Game");
        Assert.Same(music, Object.FindObjectOfType<Cd_MusicPlayer>());
        // The new Menu's copy destroys itself.
        Scenes.Run("scene Menu");
        Assert.Same(music, Cd_MusicPlayer.MusicPlayer);

        // When the source is stopped from outside, the music player starts it again on the next
        // frame.
        music.source.Stop();
        Host.RunFrame(Scenes.Frame);
        Assert.True(music.source.isPlaying);
    }

    [Fact]
    public void SoundEffectsPlayAndPitch()
    {
        var sfx = Cd_SFXPlayer.SFXPlayer;
        Scenes.Run("scene Game");
        Assert.Same(sfx, Object.FindObjectOfType<Cd_SFXPlayer>());

        // Playing with a given clip and playing with no argument both leave the source playing. An
        // accuracy of 0.6 sets the pitch to 1.
        sfx.playSound(new AudioClip());
        Assert.True(Sound.isPlaying);
        Sound.Stop();
        sfx.playSound();
        Assert.True(Sound.isPlaying);
        sfx.playAcc(0.6f);
        Assert.Equal(1f, Sound.pitch, 4);
    }

    [Fact]
    public void SceneSwitcherLoadsByNameAndKeepsThePlayers()
    {
        var music = Cd_MusicPlayer.MusicPlayer;

        // GoToScene is called directly here, and the frame after it starts the Noise scene's
        // behaviours. The Menu's high score object is gone, while the kept music player stays the
        // same instance.
        Object.FindObjectOfType<Cd_SceneSwitcher>().GoToScene("Noise");
        Host.RunFrame(Scenes.Frame);

        Assert.NotNull(Object.FindObjectOfType<Cd_HammerManAnim>());
        Assert.Null(Object.FindObjectOfType<Cd_GetHighScore>());
        Assert.Same(music, Object.FindObjectOfType<Cd_MusicPlayer>());
    }

    [Fact]
    public void SparksDestroyThemselvesAfterASecond()
    {
        var effect = Game().hammer.strikeEffect.transform;

        Scenes.Run("tap 0");
        // The tap itself ran two frames, so after 0.9 s of waiting the spark is about 0.93 s old
        // and still there. After 0.2 s more it is past one second and has destroyed itself.
        Scenes.Wait(0.9f);
        Assert.Equal(1, effect.childCount);

        Scenes.Wait(0.2f);
        Assert.Equal(0, effect.childCount);
    }

    [Fact]
    public void SwordOrderPicksTheTopAndRestockClearsTheMark()
    {
        Game();
        var swords = Scenes.Swords;

        // A lower order means higher in the stack. With sword 0 moved to order 5, sword 1 at order
        // 1 is on top, so it is the one marked.
        swords[0].SetOrder(5);
        Scenes.Run("tap 0");
        Assert.Equal((false, true), (swords[0].isStriked, swords[1].isStriked));

        swords[1].RestockSword();
        Assert.False(swords[1].isStriked);
    }
}

// One short test for each job in shared/jobs.md, through the real scripts as the example's scenes
// join them and driven the way the host drives them.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // The stand-in's state is static: each test starts on a fresh Menu.
    public JobTests()
    {
        Host.Reset();
        Cd_MusicPlayer.MusicPlayer = null;
        Cd_SFXPlayer.SFXPlayer = null;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Host.RunFrame(Scenes.Frame);
    }

    internal static Cd_MainGame Game()
    {
        Scenes.Run("scene Game");
        return Object.FindObjectOfType<Cd_MainGame>();
    }

    [Fact]
    public void StrikeScoresTheTopSword()
    {
        var main = Game();

        Scenes.Strike(0.3f);

        Assert.Equal("89", main.scoreText.text);
        Assert.True(Scenes.Swords[0].isStriked);
        Assert.False(Scenes.Swords[1].isStriked);
    }
}

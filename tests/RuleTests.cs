// The rules and branches that the jobs rest on, related cases grouped.
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void AccuracyBandsChangeTheSpeed()
    {
        var main = Game();
        var hammer = main.hammer;

        // Offset from the sword, then the speed change: accuracy 0.95, 0.85, 0.8, 0.75, 0.7, 0.6, 0.5, 0.4, 0.
        // As floats, 0.8 lies just above 0.8 and 0.7 just below 0.7, so 0.8 takes the upper band.
        foreach (var (offset, change) in new[] { (0.1f, 0.1f), (0.3f, 0.05f), (0.4f, 0.05f), (0.5f, -0.02f), (0.6f, 0f), (0.8f, 0f), (1f, 0f), (1.2f, -0.05f), (2.5f, -0.05f) })
        {
            var before = hammer.anim.speed;
            hammer.transform.position = new Vector3(offset, 0, 0);
            // Only sword 0 enters and then leaves the trigger, so each round hits it alone and
            // starts with nothing inside. The expected changes fit an accuracy of 1 − offset / 2,
            // floored at 0.
            Scenes.Touch(hammer, "OnTriggerEnter2D", Scenes.Swords[0]);
            hammer.hitTopSword();
            Scenes.Touch(hammer, "OnTriggerExit2D", Scenes.Swords[0]);
            Assert.Equal(before + change, hammer.anim.speed, 4);
        }
        // The last round, at offset 2.5, has accuracy 0.
        Assert.Equal("0.00%", main.lastScoreText.text);

        // Strikes that keep slowing the hammer stop at half speed, so the timer still runs out.
        for (int i = 0; i < 60; i++)
        {
            // Each tap at 0.5 has accuracy 0.75 and takes 0.02 off the speed until the speed holds
            // at 0.5. At that speed the full 10 s last 20 s, so waiting 21 s empties the timer.
            Scenes.Run("tap 0.5");
        }
        Assert.Equal(0.5f, main.speed);
        Scenes.Wait(21);
        Assert.Equal("0%", main.lastScoreText.text);
    }

    [Fact]
    public void HammerHitsTheTopmostFirstListedSwordStillInside()
    {
        var main = Game();
        var hammer = main.hammer;
        var swords = Scenes.Swords;

        // The rock has no Sword tag and sword 2 leaves before the hit, so nothing is struck. In
        // this fresh session the labels stay at 0%.
        hammer.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Rock").AddComponent<Collider2D>());
        Scenes.Touch(hammer, "OnTriggerEnter2D", swords[2]);
        Scenes.Touch(hammer, "OnTriggerExit2D", swords[2]);
        hammer.hitTopSword();
        Assert.Equal("0%", main.lastScoreText.text);

        swords[1].SetOrder(0);
        // Swords 0 and 1 now share order 0, and sword 1 entered first of the two, so it is the one
        // struck.
        Scenes.Touch(hammer, "OnTriggerEnter2D", swords[2], swords[1], swords[0]);
        hammer.hitTopSword();
        Assert.Equal((false, true, false), (swords[0].isStriked, swords[1].isStriked, swords[2].isStriked));
    }

    [Fact]
    public void HitsAddASecondUpToFullAndAMissThatDrainsTheTimerEndsTheRunNextFrame()
    {
        var main = Game();
        Scenes.Run("tap 0");
        // Two perfect hits at the start would push the timer past 10, but it stays at 10. After 3
        // s of waiting, a hit adds exactly one second.
        Scenes.Strike(0);
        Assert.Equal(10f, main.currTimer);
        Scenes.Rise();
        Scenes.Wait(3);
        var before = main.currTimer;
        Scenes.Strike(0);
        Assert.Equal(before + 1, main.currTimer, 4);
        Scenes.Rise();

        // Waiting 5.3 s more leaves under a second on the timer. A miss then takes the timer to 0
        // and shows 0.00%, and the session ends only on the next frame, which resets the label to
        // 0%.
        Scenes.Wait(5.3f);
        Assert.InRange(main.currTimer, 0.01f, 1f);
        Scenes.Strike(3);
        Assert.Equal((0f, "0.00%"), (main.currTimer, main.lastScoreText.text));
        Host.RunFrame(Scenes.Frame);
        Assert.Equal("0%", main.lastScoreText.text);
    }

    [Fact]
    public void AverageCoversTheLastTenResults()
    {
        var main = Game();

        // One result is 100% and ten are 75%. The last ten average 75.00%, while all eleven would
        // give about 77.27%.
        Scenes.Run("tap 0");
        for (int i = 0; i < 10; i++)
        {
            Scenes.Run("tap 0.5");
        }

        Assert.Equal("75.00%", main.averageScore.text);
    }

    [Fact]
    public void HighScoreStaysWhenALaterRunScoresLess()
    {
        var main = Game();
        // The 89 is saved, then 12 s at speed 1.05 end the session. The new session's hit at 0.8
        // (accuracy 0.6, speed 1) scores 60, which leaves the saved 89 in place.
        Scenes.Run("tap 0.3");
        Scenes.Wait(12);

        Scenes.Run("tap 0.8");

        Assert.Equal("60", main.scoreText.text);
        Assert.Equal(89, PlayerPrefs.GetInt("highScore", 0));
    }
}

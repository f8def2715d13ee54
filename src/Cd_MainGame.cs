using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns score, the draining timer, the accuracy history and the speed-line visuals for one run.
/// </summary>
public class Cd_MainGame : MonoBehaviour
{
    //objects needed for commands
    public Cd_Hammer hammer;
    public GameObject timerBar;
    public ParticleSystem topSpeedLine;
    public ParticleSystem botSpeedLine;

    //text
    public Text scoreText;
    public Text lastScoreText;
    public Text averageScore;

    //holds high score
    int highScore;

    //holds total score this run
    int totalScore = 0;

    //last score base value, to be multiplied by speed and hit accuracy
    public int baseScore;

    //holds current speed of hammer (for score multiplier)
    public float speed;

    //holds max time
    public float timer;

    //holds time left
    public float currTimer;

    //keep track of icons to remove
    public List<Cd_Sword> swordStack = new List<Cd_Sword>();

    //keeps track of last 10 hits
    Queue<float> lastTenHits = new Queue<float>();

    // Start is called before the first frame update
    void Start()
    {
        //load high score for compare purposes later
        highScore = PlayerPrefs.GetInt("highScore", 0);
        totalScore = 0;
    }

    //for when the hammer strikes and lands on a top sword
    public void strikeHit(Cd_Sword sword, float accuracy)
    {
        //calc base score
        int score = (int)Mathf.Floor(baseScore * speed * accuracy);

        //and update the total score
        updateScore(score, accuracy);

        //update timer if timer has went above 0, otherwise just set the timer to max timer
        if(currTimer > 0)
        {
            // A hit adds one second, capped at the full timer; the very first hit starts the run
            // at the full timer.
            updateTimer(1);
        }
        else
        {
            updateTimer(timer);
        }
        
    }

    //for when the missed when striking
    public void strikeMiss()
    {
        // A miss records 0% in the accuracy history and adds no score.
        updateScore(0, 0);

        //reset the accuracy meter and timer
        updateTimer(-1);
    }

    //for updating the timer
    private void updateTimer(float time)
    {
        //if it's a new timer
        if (currTimer == 0)
        {
            // Starting from exactly 0 is what launches the single countdown coroutine.
            currTimer += time;
            StartCoroutine(timerStart());
        }
        else if (currTimer < 0)
        {
            endSession();
        }

        else
        {
            //update the timer
            currTimer += time;

            //small clause to make sure it doesnt go below 0
            if (currTimer < 0)
            {
                // A miss that drains the timer to 0 lets the running coroutine exit and end the
                // session.
                currTimer = 0;
            }
            else if (currTimer > timer)
            {
                currTimer = timer;
            }
        }
    }

    //starts the timer (kinda like default)
    IEnumerator timerStart()
    {
        // Drains faster at higher speed; at speed 1.5 a 10 second timer lasts about 6.7 seconds.
        while (currTimer > 0)
        {
            //decrease the timer with speed
            currTimer -= Time.deltaTime * speed;

            //update the timer bar
            timerBar.transform.localScale = new Vector2(currTimer / timer, 1);

            //make sure it doesn't go below 0
            if (timerBar.transform.localScale.x < 0)
            {
                timerBar.transform.localScale = new Vector2(0, 1);
            }

            //make sure currTimer does not go below 0
            if (currTimer < 0)
            {
                currTimer = 0;
            }

            yield return null;
        }

        //we died :(
        endSession();
    }

    //calls all necessary clean up functions
    void endSession()
    {
        //turn off the speed lines
        updateSpeedLine(0);

        //reset total score
        totalScore = 0;

        //clear lastTenHits queue
        lastTenHits.Clear();

        //reset the count + graphic
        currTimer = 0;
        // Resets the labels but not scoreText, which keeps showing the last run's total.
        lastScoreText.text = "0%";
        averageScore.text = "0%";

        timerBar.transform.localScale = new Vector2(0, 1);

        //reset speed + anim
        hammer.anim.speed = 1;
        // Cd_Hammer scales its speed from anim.speed, so both values are reset together.
        speed = 1;
    }

    //updates speed line based on speed
    public void updateSpeedLine(float newSpeed)
    {
        //need to update horizontal speed over lifetime, and veritical emission rate
        var v = topSpeedLine.velocityOverLifetime;
        // At speed 1 the multiplier is 15; at speed 0 it falls to 5.
        v.xMultiplier = 5 + 5 * (newSpeed * 2);

        v = botSpeedLine.velocityOverLifetime;
        v.xMultiplier = 5 + 5 * (newSpeed * 2);


        var e = topSpeedLine.emission;
        // Speed 1 gives a rate of 0, so lines appear only above base speed; endSession's 0 gives
        // -5.
        e.rateOverTime = (5 * newSpeed) - 5;

        e = botSpeedLine.emission;
        e.rateOverTime = (5 * newSpeed) - 5;
    }

    //for updating the score
    void updateScore(int currHitScore, float accuracy)
    {
        //first we need to update the total score
        if(currHitScore > 0)
        {
            totalScore += currHitScore;
            scoreText.text = totalScore.ToString();
        }

        //now we need to update the last score
        lastScoreText.text = (accuracy * 100).ToString("F2") + "%";

        //and update the last 10 hits
        lastTenHits.Enqueue(accuracy);
        // Keeps a rolling window of at most the 10 most recent results, hits and misses alike.
        if(lastTenHits.Count > 10)
        {
            lastTenHits.Dequeue();
        }

        //get the current avg and display that
        float avg = 0;
        foreach(float val in lastTenHits)
        {
            avg += val;
        }

        //divide by the number of hits
        avg /= lastTenHits.Count;

        //and display it
        averageScore.text = (avg * 100).ToString("F2") + "%";

        //finally, update the high score if needed
        if(totalScore > highScore)
        {
            highScore = totalScore;
            // Saved as soon as the run total passes the record, not at the end of the session.
            PlayerPrefs.SetInt("highScore", highScore);
        }
    }

    
}

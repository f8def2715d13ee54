using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger-based hammer head that scores strikes against whichever swords it overlaps.
/// </summary>
public class Cd_Hammer : MonoBehaviour
{
    //we need these effects to spawn when hit
    public GameObject strikeEffect;
    public GameObject sparksEffect;

    //we need main game to talk to
    Cd_MainGame main;

    //need the anim
    public Animator anim;

    //for fading the effect
    SpriteRenderer effectSprite;

    //store the swords that are colliding
    List<Cd_Sword> swordList = new List<Cd_Sword>();

    // Start is called before the first frame update
    void Start()
    {
        //setup stuff
        main = FindObjectOfType<Cd_MainGame>();
        // The animator lives on the parent object, and this assignment replaces any value set in
        // the inspector.
        anim = transform.parent.GetComponent<Animator>();

        effectSprite = strikeEffect.GetComponent<SpriteRenderer>();
    }

    //for sword stuff
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //make sure it's a sword
        if(collision.gameObject.tag == "Sword")
        {
            // Every overlapping sword is tracked; the topmost one is picked at strike time.
            swordList.Add(collision.gameObject.GetComponent<Cd_Sword>());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //make sure it's a sword
        if (collision.gameObject.tag == "Sword")
        {
            // Removes by the same component reference that was added on enter.
            swordList.Remove(collision.gameObject.GetComponent<Cd_Sword>());
        }
    }

    //if we are currently striking at the top sword
    public void hitTopSword()
    {
        //instantiate the effect
        Instantiate(sparksEffect, strikeEffect.transform);

        //move it to where the hammer is
        strikeEffect.transform.position = transform.position;

        //then we need to fade the effect
        StopAllCoroutines();
        // StopAllCoroutines above cancels any earlier fade, so the new fade restarts at full
        // opacity.
        StartCoroutine(strikeEffectFade());

        anim.SetBool("isStrike", true);

        // 99 is the "no sword" sentinel, matching the default order in Cd_Sword; the lowest order
        // is the top of the stack.
        int minVal = 99;
        int index = 99;

        foreach (Cd_Sword sword in swordList)
        {
            if(sword.order < minVal)
            {
                minVal = sword.order;
                // A strict less-than means that on a tie the first listed sword wins.
                index = swordList.IndexOf(sword);
            }
        }

        //if it even hit a sword
        if(minVal < 99)
        {
            //set the sword to not visible
            Cd_Sword hitSword = swordList[index];
            // Only marks the sword; it stays in swordList until its trigger exits.
            hitSword.StruckByHammer();

            //then calc accuracy
            float accuracy = calcAccuracy(hitSword.transform.position, transform.position);
            main.strikeHit(swordList[index], accuracy);

            //play hit sound
            Cd_SFXPlayer.SFXPlayer.playAcc(accuracy);
        }
        else
        {
            //otherwise update the main game to signal a miss
            main.strikeMiss();

            //play miss sound
            Cd_SFXPlayer.SFXPlayer.playAcc(0);
        }
    }

    //for fading the effect
    IEnumerator strikeEffectFade()
    {
        
        //reset the sprite to full opacity
        effectSprite.color = new Color(1, 1, 1, 1);

        //and fade it over time then set it to 0 opacity
        while(effectSprite.color.a > 0)
        {

            // Fades from alpha 1 to 0 in about one second, whatever the animator speed.
            effectSprite.color = new Color(1, 1, 1, effectSprite.color.a - Time.deltaTime);
            yield return null;
        }
        
    }

    //for calculating the accuracy
    float calcAccuracy(Vector2 sword, Vector2 hammer)
    {
        // |x1 - x2|
        // e.g. 1 - 0.95 = 0.05 percent
        float dif = Mathf.Abs(sword.x - hammer.x);

        //precentage accurate
        float acc = 1 - (dif / 2);

        //if accuracy is somehow below 0, keep it 0
        if(acc < 0)
        {
            // Horizontal distance of 2 or more units gives 0; for example, an offset of 0.3 gives
            // 1 - 0.15 = 0.85.
            acc = 0;
        }
        

        //update game speed with accuracy of strike (yielded speed)
        if(acc > 0.9)
        {
            // +0.1
            updateSpeed(anim.speed + 0.1f);
        }
        else if(acc > 0.8)
        {
            // +0.05
            updateSpeed(anim.speed + 0.05f);
        }
        else if (acc > 0.7)
        {
            // -0.02
            updateSpeed(anim.speed - 0.02f);
        }

        //otherwise decrease slightly
        else if (acc < 0.5)
        {
            // Accuracy from 0.5 to 0.7 inclusive leaves the speed unchanged, and 0.7 and 0.8
            // exactly fall into the lower bands.
            updateSpeed(anim.speed - 0.05f);
        }

        //update speed on main too
        main.speed = anim.speed;

        //and update speed line transform
        main.updateSpeedLine(main.speed);

        // Speed is changed as a side effect before the accuracy is returned, so strikeHit scores
        // with the new speed.
        return acc;
    }

    //to finish the strike anim if it's a miss, otherwise the hammer gets stuck
    public void finishedStriking()
    {
        anim.SetBool("isStrike", false);
    }

    //for updating the speed of the hammer (and sword falls)
    public void updateSpeed(float newSpeed)
    {
        //keep it at half speed or more, or the hammer and the timer stop
        if (newSpeed < 0.5f)
        {
            newSpeed = 0.5f;
        }

        //update hammer anim
        anim.speed = newSpeed;
    }
}

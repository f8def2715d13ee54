using UnityEngine;

/// <summary>
/// Receives animation events from the hammer clips.
/// </summary>
public class Cd_HammerAnimEvents : MonoBehaviour
{
    //we need the hammer animator holder!
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    //for the animation event in the hammer animations
    public void finishStrike()
    {
        // Clearing isStrike here lets the animator leave the strike state; without it the hammer
        // stays in its strike pose.
        anim.SetBool("isStrike", false);
    }
}

using UnityEngine;

/// <summary>
/// Single persistent sound-effect source shared through the static SFXPlayer.
/// </summary>
public class Cd_SFXPlayer : MonoBehaviour
{
    //singleton
    public static Cd_SFXPlayer SFXPlayer;

    //for playing sfx
    AudioSource SFX;

    // Start is called before the first frame update
    void Start()
    {
        //singleton stuff
        if (SFXPlayer == null)
        {
            SFXPlayer = this;
            SFX = GetComponent<AudioSource>();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //allow to play clip onced
    public void playSound(AudioClip clip)
    {
        SFX.pitch = 1;
        SFX.PlayOneShot(clip);    
    }

    //or by default play (mainly for boss music)
    public void playSound()
    {
        SFX.pitch = 1;
        SFX.Play();
    }

    /// <summary>
    /// Accuracy 1 gives pitch about 0.67, and 0 (a miss) gives pitch 1.5.
    /// </summary>
    public void playAcc(float accuracy)
    {
        //given the [0, 1] interval of the accuracy % (if you have > 100% %, get fucked)
        //we want this to be multiplied by something
        //[0.5, 1] is best

        //modified to fit ney pitch
        SFX.pitch = 1.5f - (accuracy / 1.2f);

        // Play reuses the source's assigned clip, so a new strike cuts off the previous one.
        SFX.Play();
    }
}

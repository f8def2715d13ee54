using UnityEngine;

public class Cd_MusicPlayer : MonoBehaviour
{
    //trying to make this a singleton
    public static Cd_MusicPlayer MusicPlayer;

    //needed to play
    public AudioSource source;

    //the clip we want to play
    public AudioClip song;

    // Start is called before the first frame update
    void Start()
    {
        // Only the first player survives, so reloading a scene with this object never starts a
        // second copy of the song.
        if (MusicPlayer == null)
        {
            MusicPlayer = this;
            source = GetComponent<AudioSource>();
            // Keeps the music running across scene loads.
            DontDestroyOnLoad(gameObject);
            source.clip = song;
            source.loop = true;
            source.Play();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // exec every frame
    private void Update()
    {
        // Restarts the song if anything stopped it or swapped the clip; a copy that is destroying
        // itself plays nothing.
        if (MusicPlayer == this && !source.isPlaying)
        {
            source.clip = song;
            source.loop = true;
            source.Play();
        }
    }
}

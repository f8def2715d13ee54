using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cd_SparksEffect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Sparks clean themselves up one second after spawning.
        StartCoroutine(destroyIn(1.0f));
    }

    //destroys this object after a short time
    IEnumerator destroyIn(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}

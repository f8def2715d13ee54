using UnityEngine;

/// <summary>
/// Drives the hammer man's swing animation from outside, such as UI buttons.
/// </summary>
public class Cd_HammerManAnim : MonoBehaviour
{
    //need to know if hammer is being struck (to handle the hammer strike anim)
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // public function to set isSwing (used in make some noise screen)
    public void setIsSwing(bool isSwing)
    {
        // The animator must have a bool parameter named exactly "isSwing".
        anim.SetBool("isSwing", isSwing);
    }
}

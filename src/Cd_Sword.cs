using UnityEngine;

/// <summary>
/// Per-sword state used by Cd_Hammer to pick the topmost struck target.
/// </summary>
public class Cd_Sword : MonoBehaviour
{
    //boolean check for struck swords (to disable sprite of sword from pile)
    public bool isStriked;

    //order of swords on stack (where 0 is top, and 98 is bottom)
    //not changed unless removed from stack
    public int order = 99;

    //for marking the sword as struck
    public void StruckByHammer()
    {
        //set isStruck to true
        isStriked = true;
    }

    //for restocking the sword pile
    public void RestockSword()
    {
        isStriked = false;
    }

    //for setting the order
    public void SetOrder(int newOrder)
    {
        order = newOrder;
    }
}

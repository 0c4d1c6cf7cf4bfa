/*
 * Turns a boolean into the animator trigger toOn or toOff and leaves the visual change to the
 * animator.
 */
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;


public class ToggleUI : MonoBehaviour
{
   public Animator  ani;
 
    public void SetValue(bool v)
    {
        if (v)
        {
            ani.SetTrigger("toOn");
            
        }
        else
        {
            ani.SetTrigger("toOff");

        }
    }
     
}

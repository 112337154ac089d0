/*
 * Holds a GameObject together with a position, a RandomType and a RandomEvent, all set once by the
 * constructor.
 */
using UnityEngine;

public class RandomObj
{
    public GameObject rObj;
    public Vector3 getPosR;
    public RandomType randomType;
    
    public RandomEvent re;
    
    public RandomObj(GameObject rObj, Vector3 getPosR, RandomType type, RandomEvent randomEvent)
    {
        this.rObj = rObj;
        this.getPosR = getPosR;
        this.randomType = type;
        this.re = randomEvent;
         
    }
}

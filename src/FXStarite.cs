/*
 * Plain data component: remaining and total life plus two touch flags.
 */
using UnityEngine;

public class FXStarite : MonoBehaviour {

    public float life = 5;
    public float totalLife = 5;

    public bool touch;
    public bool touchSide;
    
}

/*
 * Pulses the attached sprite's alpha by fading it down to transparent and back up to opaque each
 * physics step, reversing direction at either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class spfx_flicker : MonoBehaviour
{

    bool goingUP;
    SpriteRenderer sprite;
    public Vector4 colour;

    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        colour = sprite.color;

        // The bounds are checked before stepping, so alpha can pass 1 or 0 by one step before it
        // turns.
        if (colour.w >= 1)
        {
            goingUP = false;
        }
        else if (colour.w <= 0)
        {
            goingUP = true;
        }

        if (goingUP == false)
        {
            // Alpha changes by one unit per second, so a full fade takes about one second.
            colour.w = colour.w - Time.deltaTime;
        }
        else
        {
            colour.w = colour.w + Time.deltaTime;
        }

        sprite.color = colour;
    }

}

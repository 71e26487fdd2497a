/*
 * Turns keyboard and mouse input into gladiator commands each frame. Arrow or WASD keys give a
 * compass direction in forward-side terms, inverted for a gladiator that is not forward, and the
 * gladiator runs that way unless stunned. The mouse x position sets the charge direction.
 * Releasing the left button throws the disc if one is in hand and otherwise jumps, and Space also
 * jumps.
 */
using System;

using UnityEngine;

[Serializable]
public class WASDInput : MonoBehaviour
{
    Gladiator gladiator;

    public virtual void Start()
    {
        gladiator = (Gladiator) transform.root.GetComponent(typeof(Gladiator));
    }

    public virtual void Update()
    {
        if (!gladiator.IsStunned)
        {
            gladiator.RunInDirection(ComputeInputDirection());
        }

        // InverseLerp clamps x to the 0 to 1 range across the screen, so the argument runs from 1
        // at the left edge through 0 at the centre to -1 at the right edge. On a 1000-pixel
        // screen, x = 250 gives 0.5.
        gladiator.ChargeInDirectionNorm(1 - 2*Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x));

        if (Input.GetMouseButtonUp(0))
        {
            if (gladiator.IsDiscInHand)
            {
                gladiator.Throw(true);
            }
            else
            {
                gladiator.Jump();
            }
        }

        // GetKey is true on every frame the key is held, so Jump is called again each frame while
        // Space stays down.
        if (Input.GetKey(KeyCode.Space))
        {
            gladiator.Jump();
        }
    }

    public virtual Gladiator.Direction ComputeInputDirection()
    {
        bool referenceForward = gladiator.IsForward;

        Gladiator.Direction forwardRelativeInput = ComputeForwardInputDirection();

        // Keys are read in forward-side terms; for a gladiator that is not forward, the result
        // goes through DDUtil.InvertDirection.
        return referenceForward ? forwardRelativeInput : DDUtil.InvertDirection(forwardRelativeInput);
    }

    public virtual Gladiator.Direction ComputeForwardInputDirection()
    {
        // arrow keys
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))   // up
        {
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))     // up left
            {
                return Gladiator.Direction.NorthWest;
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))     // up right
            {
                return Gladiator.Direction.NorthEast;
            }

            return Gladiator.Direction.North;
        }
        else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))    // down
        {
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))     // down left
            {
                return Gladiator.Direction.SouthWest;
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))     // down right
            {
                return Gladiator.Direction.SouthEast;
            }

            return Gladiator.Direction.South;
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))    // left
        {
            return Gladiator.Direction.West;
        }
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))    // right
        {
            return Gladiator.Direction.East;
        }

        return Gladiator.Direction.None;
    }
}

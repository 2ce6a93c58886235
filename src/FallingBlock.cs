/*
 * Animates one sprite block dropping into its home position while fading in, or moving away while
 * fading out, each after an optional delay. Initialize must run first because it records the home
 * position that every offset is measured from. StartBlock and LeaveBlock set up the starting state
 * and hand the shared timer to a coroutine, with a negative timer value standing for the remaining
 * delay. ResetBlock jumps straight to the hidden state without animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingBlock : MonoBehaviour {
    public SpriteRenderer sprite;
    public float duration = 1;
    /// <summary>
    /// This value is subtracted from the home y, so the default of -0.5 puts the hidden position
    /// 0.5 units above home.
    /// </summary>
    public float distance = -0.5f;
    private Vector3 homePosition;
    private float timer = 0;
    private Color alphaColor = Color.white;

    public void Initialize() {
        // Whatever local position the block has at this moment becomes home, so the block must
        // already be placed before this call.
        homePosition = this.transform.localPosition;
        sprite.enabled = false;
        alphaColor.a = 0;
    }

    public void StartBlock(float delay) {
        this.transform.localPosition = homePosition - new Vector3(0, distance, 0);
        // A negative timer doubles as the delay: the coroutine counts it up to zero before it
        // animates. For example, a delay of 0.3 waits 0.3 seconds.
        timer = -delay;
        alphaColor.a = 0;
        sprite.color = alphaColor;
        StartCoroutine(Co_StartBlock());
    }

    public void LeaveBlock(float delay) {
        this.transform.localPosition = homePosition;
        timer = -delay;
        alphaColor.a = 1;
        sprite.color = alphaColor;
        sprite.enabled = true;
        StartCoroutine(Co_LeaveBlock());
    }

    private IEnumerator Co_StartBlock() {
        // wait delay
        while(timer < 0) {
            timer += Time.deltaTime;
            yield return null;
        }
        // drop in animation
        sprite.enabled = true;
        while(timer < duration) {
            timer += Time.deltaTime;
            // Alpha reaches 1 at half the duration and keeps rising until the reset after the
            // loop. With a duration of 1 and a timer of 0.25, alpha is 0.5.
            alphaColor.a = timer * 2 / duration;
            sprite.color = alphaColor;
            // The offset shrinks from the full distance to zero, so the block settles on its home
            // position.
            transform.localPosition = homePosition - new Vector3(0, distance * (1 - timer / duration), 0);
            yield return null;
        }
        transform.localPosition = homePosition;
        // The loop can overshoot the duration by part of a frame, so position and color are pinned
        // to their final values here.
        sprite.color = Color.white;
    }

    private IEnumerator Co_LeaveBlock() {
        // wait delay
        while(timer < 0) {
            timer += Time.deltaTime;
            yield return null;
        }
        // leave animation
        while(timer < duration) {
            timer += Time.deltaTime;
            // This mirrors the fade in: alpha stays above 1 for the first half and reaches 0 at
            // the end. At a timer of 0.75 with a duration of 1, alpha is 0.5.
            alphaColor.a = (1 - timer / duration) * 2;
            sprite.color = alphaColor;
            // The block moves away by the same distance StartBlock brings it in from, so it ends
            // where the next StartBlock begins.
            transform.localPosition = homePosition - new Vector3(0, distance * timer / duration, 0);
            yield return null;
        }
        sprite.enabled = false;
        transform.localPosition = homePosition - new Vector3(0, distance, 0);
    }

    public void ResetBlock() {
        // Puts the block straight into the hidden, offset state that LeaveBlock ends in, with no
        // animation.
        alphaColor.a = 0;
        sprite.enabled = false;
        this.transform.localPosition = homePosition - new Vector3(0, distance, 0);
    }
}

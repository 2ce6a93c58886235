/*
 * Animates the player sprite walking through a room along four points. Entering fades the sprite
 * in while it walks from the start point to the enter point. Leaving walks from the enter point to
 * the leave point, then fades out on the way to the end point. Each call returns how long its
 * animation runs so the caller can wait for it. SetupPositions must run first, and two walk frames
 * alternate every animationSpeed seconds throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCharacter : MonoBehaviour {
    public SpriteRenderer sprite;
    /// <summary>
    /// Length of each walking leg; entering takes one leg and leaving takes two.
    /// </summary>
    public float duration = 0.5f;
    [Header("Animations")]
    public float animationSpeed = 0.1f;
    public Sprite stand;
    public Sprite walk1;
    public Sprite walk2;
    Vector3 startPos;
    Vector3 enterPos;
    Vector3 leavePos;
    Vector3 endPos;
    /// <summary>
    /// These timers are shared by both coroutines, and each coroutine resets them when it starts.
    /// </summary>
    private float timer = 0;
    private float animTimer = 0;
    private Color alphaColor = Color.white;
    private bool animState = false;
    /// <summary>
    /// SetupPositions adds this to every point, lifting the sprite 0.22 units above the positions
    /// passed in.
    /// </summary>
    private Vector3 posOffset = new Vector3(0, 0.22f, 0);

    public void Initialize() {
        // Before SetupPositions has run, startPos is still the zero vector.
        this.transform.position = startPos;
        sprite.enabled = false;
    }

    public void SetPlayerClass(PlayerClassData classData) {
        stand = classData.sprite;
        walk1 = classData.spriteWalk1;
        walk2 = classData.spriteWalk2;
    }

    /// <summary>
    /// The points are stored already lifted by posOffset, so callers pass the raw positions.
    /// </summary>
    public void SetupPositions(Vector3 startPos, Vector3 enterPos, Vector3 leavePos, Vector3 endPos) {
        this.startPos = startPos + posOffset;
        this.enterPos = enterPos + posOffset;
        this.leavePos = leavePos + posOffset;
        this.endPos = endPos + posOffset;
    }

    public float EnterRoom() {
        transform.position = startPos;
        alphaColor.a = 0;
        sprite.color = alphaColor;
        sprite.sprite = walk1;
        sprite.enabled = true;
        StartCoroutine(Co_EnterRoom());
        // Returns the animation length so the caller can time what follows.
        return duration;
    }

    public float LeaveRoom() {
        transform.position = enterPos;
        alphaColor.a = 1;
        sprite.color = alphaColor;
        sprite.sprite = walk1;
        sprite.enabled = true;
        StartCoroutine(Co_LeaveRoom());
        // Leaving takes two legs of duration each: the walk to leavePos, then the fade out to
        // endPos.
        return duration * 2;
    }

    private IEnumerator Co_EnterRoom() {
        timer = 0;
        animTimer = 0;
        animState = false;
        while(timer < duration) {
            timer += Time.deltaTime;
            // Alpha reaches 1 halfway through the leg, and the color set after the loop pins it at
            // fully opaque.
            alphaColor.a = timer / duration * 2;
            sprite.color = alphaColor;
            transform.localPosition = Vector3.Lerp(startPos, enterPos, timer / duration);
            animTimer += Time.deltaTime;
            // Subtracting instead of zeroing keeps the leftover time, so the frames swap on a
            // steady rhythm even when frame times vary. For example, an animTimer of 0.13 with a
            // speed of 0.1 carries 0.03 into the next frame.
            if(animTimer >= animationSpeed) {
                animTimer -= animationSpeed;
                animState = !animState;
                sprite.sprite = animState ? walk2 : walk1;
            }
            yield return null;
        }
        transform.localPosition = enterPos;
        sprite.color = Color.white;
        // The animation always ends on the standing frame, whichever walk frame was showing last.
        sprite.sprite = stand;
    }

    private IEnumerator Co_LeaveRoom() {
        timer = 0;
        animTimer = 0;
        animState = false;
        while(timer < duration) {
            timer += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(enterPos, leavePos, timer / duration);
            animTimer += Time.deltaTime;
            if(animTimer >= animationSpeed) {
                animTimer -= animationSpeed;
                animState = !animState;
                sprite.sprite = animState ? walk2 : walk1;
            }
            yield return null;
        }
        // Only the leg timer restarts; animTimer carries over so the walk cycle continues into the
        // second leg without a break.
        timer = 0;
        while(timer < duration) {
            timer += Time.deltaTime;
            // The sprite stays fully opaque for the first half of the last leg, then fades to 0 by
            // endPos.
            alphaColor.a = (1 - timer / duration) * 2;
            sprite.color = alphaColor;
            transform.localPosition = Vector3.Lerp(leavePos, endPos, timer / duration);
            animTimer += Time.deltaTime;
            if(animTimer >= animationSpeed) {
                animTimer -= animationSpeed;
                animState = !animState;
                sprite.sprite = animState ? walk2 : walk1;
            }
            yield return null;
        }
        // The object stays at endPos with its sprite disabled until the next EnterRoom.
        sprite.enabled = false;
    }
}

/*
 * Drives a spawned barrel: it arms itself shortly after spawning or on leaving scenery, starts
 * rolling on its first landing once armed, turns around at walls found by a forward raycast, and
 * bursts into three pieces when it touches a spike. ReadyToBounce gates rolling, so a landing
 * before arming does not start a roll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public SpriteRenderer SpriteRen;
    public GameObject ExplodeEffect;
    public ConstantParticles Smoke;
    [Header("Broken pieces")]
    public GameObject Left;
    public GameObject Middle;
    public GameObject Right;

    public float RollSpeed;
    public Collider2D DeadlyTrigger;
    bool ReadyToBounce = false;
    bool ReadyToRoll = false;

    Rigidbody2D RigidBody;

    // Use this for initialization
    void Start()
    {
        // Direction comes from the facing scale, not the inspector sign; e.g. RollSpeed 30 with
        // localScale.x -1 becomes -30.
        RollSpeed = Mathf.Abs(RollSpeed) * Mathf.Sign(transform.localScale.x);
        RigidBody = GetComponent<Rigidbody2D>();
        StartCoroutine(ReadyClock());
    }

    /// <summary>
    /// Arms the barrel 0.25 s after Start: landings may then start the roll, the LayerSwap timer
    /// runs and the deadly trigger turns on.
    /// </summary>
    IEnumerator ReadyClock()
    {
        yield return new WaitForSeconds(0.25f);
        ReadyToBounce = true;
        GetComponent<LayerSwap>().StartTimer();
        DeadlyTrigger.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (ReadyToRoll)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(RollSpeed, GetComponent<Rigidbody2D>().velocity.y);
            float dist = 14f;
            Debug.DrawLine(transform.position, transform.position + new Vector3(Mathf.Sign(RollSpeed), 0) * dist,Color.magenta,0);
            // Looks 14 units ahead along the roll direction on the scenery layer only; a hit
            // reverses the speed and mirrors the sprite before the wall is reached.
            RaycastHit2D info = Physics2D.Raycast(transform.position, new Vector2(Mathf.Sign(RollSpeed), 0), dist, LayerMask.GetMask(new string[] { "scenery" }));
            if (info.collider != null)
            {
                RollSpeed = RollSpeed * -1;
                transform.localScale = new Vector3(Mathf.Sign(RollSpeed), 1);
                GetComponent<Rigidbody2D>().velocity = new Vector2(RollSpeed, GetComponent<Rigidbody2D>().velocity.y);
            }
        }

    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (ReadyToBounce)
        {
            if (coll.gameObject.layer == LayerMask.NameToLayer("scenery") || coll.gameObject.layer == LayerMask.NameToLayer("CloudPlatform"))
            {
                if (!ReadyToRoll)
                {
                    ReadyToRoll = true;
                }
            }
        }
        if (coll.gameObject.CompareTag("Spike"))
        {
            Debug.Log("-------- spike");
            Explode();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Leaving scenery arms the barrel at once, the same way ReadyClock does after its delay.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("scenery"))
        {
            ReadyToBounce = true;
            GetComponent<LayerSwap>().StartTimer();
            DeadlyTrigger.enabled = true;
        }

    }

    void Explode()
    {
        // The flash and pieces spawn only when the barrel is less than one orthographic
        // half-height above the camera centre, i.e. not above the top of the view; the smoke is
        // cleared either way.
        if (transform.position.y - Camera.main.transform.position.y < Camera.main.orthographicSize)
        {
            Instantiate(ExplodeEffect, transform.position, Quaternion.identity);
            GameObject left = Instantiate(Left, transform.position + Vector3.left * 10, Quaternion.identity);
            GameObject middle = Instantiate(Middle, transform.position + Vector3.up * 15, Quaternion.identity);
            GameObject right = Instantiate(Right, transform.position + Vector3.right * 10, Quaternion.identity);
            left.GetComponent<Rigidbody2D>().velocity = new Vector2(-100, 150);
            middle.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 150);
            right.GetComponent<Rigidbody2D>().velocity = new Vector2(100, 150);
        }
        Smoke.HardClear();
    }
}

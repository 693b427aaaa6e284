/*
 * Moves an underwater enemy that bobs by flipping its gravity scale every three seconds and, while
 * the player is swimming, is pushed each frame toward the player's central point. Colliding with
 * an object named "JellyBall" spawns an effect, adds 25 score and hides it, while entering
 * "WaterLine" gives it strong gravity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JellyFishSystem : MonoBehaviour
{

    private GameObject player;
    private Vector3 playerpos;
    [SerializeField]
    private float maxSqrDistance = 16;
    [SerializeField]
    private float maxAngle = 0.45f;
    [SerializeField]
    private float moveSpeed = 0.5f;
    private Rigidbody2D rigid;
    private bool direction;
    public float speed = 1;

    void Start()
    {
        Debug.Log("JellyFishSystem Controller Init Started");
        rigid = GetComponent<Rigidbody2D>();
        StopCoroutine(UnderWaterMovement());
        StartCoroutine(UnderWaterMovement());
        Debug.Log("JellyFishSystem Controller Init Finished");
    }

    void Update()
    {
        if (Singleton<Manager>._playercontroller)
        {
            if (!Singleton<Manager>._playercontroller.isSwimming)
            {
                return;
            }

            // Uses the position stored last frame before refreshing it, so the first swimming
            // frame aims at the zero vector.
            Vector3 dir = playerpos - transform.position;
            playerpos = Singleton<Manager>._playercontroller.body.CentralPoint.transform.position;
            var sqrDistance = dir.sqrMagnitude;
            var angle = Vector3.Dot(transform.forward, dir);
            // The impulse grows with distance, since dir is not normalized.
            rigid.AddForce(dir * moveSpeed * Time.deltaTime, ForceMode2D.Impulse);
        }
    }

    IEnumerator UnderWaterMovement()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            // The first toggle after three seconds sets direction true, giving -0.3 gravity so it
            // rises; three seconds later 0.4 makes it sink.
            direction = !direction;
            if (direction)
            {
                rigid.gravityScale = -0.3f;
            }
            else
            {
                rigid.gravityScale = 0.4f;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.name == "JellyBall")
        {
            GameObject effect = CFX_SpawnSystem.GetNextObject(Singleton<Manager>._playercontroller.coinsparkle, true);
            effect.transform.position = transform.position;
            Singleton<Manager>.gs.IncreaseScore(25, transform.position);
            this.gameObject.SetActive(false);
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.name == "WaterLine")
        {
            // This stays until the coroutine's next toggle overwrites the gravity scale.
            rigid.gravityScale = 3f;
        }
    }
}

/*
 * Drives a ball that scores by passing through two hoop triggers in order: entering the inner hoop
 * trigger arms it, and entering the score trigger while armed spawns an effect, adds one point and
 * five seconds of stage time, then deactivates the ball two seconds later; enabling and disabling
 * also switch its layer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JellyBallSystem : MonoBehaviour {
  public bool isItem = false;
  public GameObject scorefx = null;
  private bool basketballnet1 = false;
  private bool basketballnet2 = false;
  /// <summary>
  /// Cached in Awake so OnDisable can restore the radius after scoring enlarges it to 1.2.
  /// </summary>
  private float radius;

  public float powerlevel = 10.0f;
  void OnEnable() {
    // Items wait one second before moving onto the named layer.
    if( isItem ) StartCoroutine(LayerChanger("items"));
    else         gameObject.layer = LayerMask.NameToLayer("playerpower");
  }
  void Awake() {
    radius = GetComponent<CircleCollider2D>().radius;
  }
  void Start() {
  }
  void OnDisable(){
    gameObject.layer = LayerMask.NameToLayer("items");
    GetComponent<CircleCollider2D>().radius = radius;
  }

  IEnumerator LayerChanger(string layername) {
    yield return new WaitForSeconds(1f);
    gameObject.layer = LayerMask.NameToLayer(layername);
  }
  IEnumerator Deactivation() {
    yield return new WaitForSeconds(2f);
    gameObject.SetActive(false);
  }

  private void ScoreBasketBall() {
    GameObject effect = CFX_SpawnSystem.GetNextObject(scorefx, true);
    effect.transform.position = transform.position;
    CircleCollider2D ccollider =  GetComponent<CircleCollider2D>();
    ccollider.radius = 1.2f;

    StartCoroutine(Deactivation());

    Singleton<Manager>.gs.IncreaseScore(1, transform.position);
    Singleton<Manager>.gs.IncreaseStageTime(5);
  }
  void OnTriggerEnter2D(Collider2D col)
  {
    if(col.transform.name=="basketball-hoopinner"){
      basketballnet1 = true;
    }
    else if(col.transform.name=="basketball-hoopinnerscore"){
      if(basketballnet1==true ){
        basketballnet1 = false;
        basketballnet2 = true;
        ScoreBasketBall();
      }
    } else {
      // Touching any other trigger disarms the ball, so the score trigger must follow the inner
      // trigger directly.
      basketballnet1 = false;
      basketballnet2 = false;
    }

  }
  void Update() {
  }
}

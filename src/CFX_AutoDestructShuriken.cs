/*
 * Cleans up a particle effect after it finishes. Once enabled, a coroutine checks every timetolive
 * seconds whether this ParticleSystem or any child system is still alive. When none is, it either
 * parks and deactivates the object and its children (OnlyDeactivate) or destroys the object, and
 * then it exits.
 */
using UnityEngine;
using System.Collections;

public class CFX_AutoDestructShuriken : MonoBehaviour 
{
	public bool OnlyDeactivate;
	
	public float timetolive = 0.2f;
	ParticleSystem[] ps;


	Vector3 startposition;


	void OnEnable()
	{
 		StartCoroutine("CheckIfAlive");
	}
	IEnumerator CheckIfAlive () 
	{
		while(true)
		{
			yield return new WaitForSeconds( timetolive );

            try
            {
			    if (!GetComponent<ParticleSystem>().IsAlive(true)) 
			    {
    				if (OnlyDeactivate)
    				{
    					GetComponent<ParticleSystem>().Stop();
    					GetComponent<ParticleSystem>().Clear();
    					gameObject.transform.position = new Vector3 (1000.0f, 1000.0f, 0.0f);
    					for (int i = 0; i < gameObject.transform.childCount; i ++)
    					{
    						GameObject child = gameObject.transform.GetChild (i).gameObject;
    						if (child != null) child.SetActive(false);
    					}
    					gameObject.SetActive(false);
    				}
    				else
    				{
    					GetComponent<ParticleSystem>().Stop();
    					GetComponent<ParticleSystem>().Clear();
    					gameObject.SetActive(false);
    					Destroy(gameObject);
    				}
				    break;
			    }
            }
            catch
            {
                // Any exception, such as having no ParticleSystem on this object, deactivates the
                // object, and Unity then stops its coroutines, which ends the loop.
                this.gameObject.SetActive(false);
            }
		}
	}
	

}

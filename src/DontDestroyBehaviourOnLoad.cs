/*
 * Survives scene loads; when a level load begins it waits, checking every 0.1 seconds, until every
 * listed dependency is destroyed, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class DontDestroyBehaviourOnLoad : MonoBehaviour
{
	public GameObject[] dependancies;
	
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	private void Update()
	{
		if(Application.isLoadingLevel)
		{
			StartCoroutine(Cleanup());
		}
	}
	
	private IEnumerator Cleanup()
	{
		bool loop = true;
		
		while(loop)
		{
			loop = false;
			
			foreach(GameObject obj in dependancies)
			{
				if(obj != null)
				{
					loop = true;
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		Destroy(gameObject);
	}
}

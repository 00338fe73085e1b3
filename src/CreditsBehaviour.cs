/*
 * Scrolls the credits text upward at scrollSpeed units per second and, on the first key press or
 * touch, asks the GameController to load levelOnEnd.
 */
using UnityEngine;



	public class CreditsBehaviour : MonoBehaviour {
	

		protected bool startedLoading;
		public float scrollSpeed = 1;
		public string levelOnEnd = "MainMenu";
		
		// Use this for initialization
		void Start () {
			
			GetComponent<TextMesh>().text = Language.Get("CREDITS", "Credits");
			startedLoading = false;
		}
		
		// Update is called once per frame
		void Update () {
			transform.Translate(new Vector3( 0, scrollSpeed * Time.deltaTime, 0));
			if (!startedLoading)
			{
				if (Input.anyKey || Input.touchCount > 0)
				{	
					ESUtilities.GetObjectOfType<GameController>().LoadLevel(levelOnEnd);
					// Set after the first request so a held key does not reload every frame.
					startedLoading = true;
				}
			}
		}
	}

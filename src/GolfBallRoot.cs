/*
 * Gives other objects one handle per golf ball, passing color, player index and enable state on to
 * the ball's controller and renderer, and reporting the ball as done once its GolfBallBehaviour
 * marks it put.
 */
using UnityEngine;

public class GolfBallRoot : MonoBehaviour 
{
	public GolfBallControllerBehaviour golfBallController;
	public Renderer golfBallRenderer;
	public GolfBallBehaviour golfBallBehaviour;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetColor(Color color)
	{
		golfBallRenderer.material.color = color;
	}

	public void SetIndex(int index)
	{
		// The index becomes the player slot that strokes are scored against.
		golfBallController.index = index;
	}

	public void EnableBall()
	{
		golfBallController.EnableBall();
	}

	public void DisableBall()
	{
		golfBallController.DisableBall();
	}

	public bool IsEnabled()
	{
		return golfBallController.IsEnabled();
	}

	public bool IsDone()
	{
		return golfBallBehaviour.ballPut;
	}
}

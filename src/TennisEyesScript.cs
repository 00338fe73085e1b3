using UnityEngine;

/// <summary>
/// Moves the eyes up to maxRange from their rest point, toward the ball.
/// </summary>
public class TennisEyesScript : MonoBehaviour
{
    public float maxRange = 0.1f;
    protected Vector3 startingPosition;
    protected TennisBallBehaviour ball;
    
    void Start()
    {
        startingPosition = transform.position;
		ball = ESUtilities.GetObjectOfType<TennisBallBehaviour>(false);
    }

    void Update()
    {
        // Determine where the ball lands in the enemy range and move the eyes based on that if close to attack
        Vector3 ballPosition = this.ball.transform.position;
        Vector3 toBall = ballPosition - this.startingPosition;
        // If the ball sits exactly at the rest point, the normalized vector is zero and the eyes
        // stay centred.
        toBall.Normalize();

        toBall *= this.maxRange;
        this.transform.position = this.startingPosition + toBall;
    }
}

/*
 * Flies a rocket through randomly jittered waypoints instead of straight at finalTarget: once the
 * base has started, Initialize builds the list, and UpdateTarget hands out the next point and
 * restarts the turn whenever the current one is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgileRocketBehaviour : RocketBehaviour 
{
	public int intermediateSteps = 3;

	private List<Vector3> targetPoints;

	private int targetIndex = -1;
	
	public override void Start()
	{
		targetPoints = new List<Vector3>();
		
		base.Start();
	}

	public override void Initialize()
	{
		if(started)
		{
			base.Initialize();
			
			targetIndex = 0;
			GenerateList();		
		}
	}

	protected override void UpdateTarget()
	{
		var distance = target - position;
		// A waypoint counts as reached within about 0.32 units (squared distance 0.1); after the
		// last point the target stays at finalTarget.
		if(distance.sqrMagnitude < 0.1f)
		{
			if(targetIndex < targetPoints.Count)
			{
				target = targetPoints[targetIndex++];
				startOrientation = transform.rotation;
				targetOrientation = Quaternion.LookRotation((target - position).normalized);
				
				slerpTime = 0.0f;	
			}
		}
	}

	public virtual void GenerateList()
	{		
		var directionToTarget = position - target;

		var distanceToTarget = directionToTarget.magnitude;
		// Example: 8 units to go with 3 intermediate steps gives points 2, 4 and 6 units ahead
		// along targetOrientation, each shifted sideways by up to one unit.
		var distanceSteps = distanceToTarget / (intermediateSteps + 1.0f);

		targetPoints.Clear();
		for(int i = 0; i < intermediateSteps; i++)
		{
			var direction = new Vector3(Random.Range(-1.0f, 1.0f), 0, distanceSteps * (i + 1.0f));
			direction = targetOrientation * direction;

			targetPoints.Add(position + direction);
		}		
		targetPoints.Add(finalTarget);

		targetIndex = 0;
		target = targetPoints[targetIndex++];
	}
}

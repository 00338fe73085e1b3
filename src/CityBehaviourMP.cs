/*
 * Tints each building renderer with color at start; per-frame updating does nothing.
 */
using UnityEngine;

public class CityBehaviourMP : CityBehaviour
{
	public Color color;
	public int playerID;

	protected override void Start()
	{
		foreach( MeshRenderer building in buildings)
		{
			building.material.color = color;
		}
	}

	protected override void Update(){}
}

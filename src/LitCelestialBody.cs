/*
 * Once at startup, after the base setup, places each star's light on the line from that star
 * toward this body and aims it at the body; starLights needs an entry for each star.
 */
using System.Collections.Generic;
using UnityEngine;

public class LitCelestialBody : CelestialBody
{
	[Header("Lighting")]
	[SerializeField]
	private List<GameObject> stars;

	[SerializeField]
	private List<Light> starLights;

	[SerializeField]
	private float starLightDistance;

	protected new void Start()
    {
		base.Start();

		for (int i = 0; i < stars.Count; i++)
        {
			float distToStar = Vector3.Distance(transform.position, stars[i].transform.position);
			// Lerp clamps this to 0..1, so a body 100 units away with starLightDistance 400 gets
			// its light a quarter of the way from the star.
			float pos = (distToStar / this.starLightDistance);
			Vector3 lightPos = Vector3.Lerp(stars[i].transform.position, transform.position, pos);
			starLights[i].gameObject.transform.position = lightPos;
			starLights[i].gameObject.transform.LookAt(transform);
		}
	}
}

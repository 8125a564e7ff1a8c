/*
 * Picks one of three weather presets at random on start, using indices 0 to 2, and applies its
 * skybox, light color and fog color, plus its water material when water is assigned.
 */
using System;
using UnityEngine;


public class weatherMng : MonoBehaviour
{
    
	public Light directionLight;
	public MeshRenderer water;

	public Material[] skyboxes=new Material[3];
	public Color[] lightColor=new Color[3];
	public Color[] fogColor=new Color[3];
	public Material[] waterMaterials=new Material[3];

    void Start()
    {
		
		int selectedWeather = UnityEngine.Random.Range (0, 3);
	
		RenderSettings.skybox=skyboxes[selectedWeather];
		directionLight.color = lightColor [selectedWeather];
		RenderSettings.fogColor = fogColor [selectedWeather];

		if (water) {
		
			water.material = waterMaterials [selectedWeather];

		}

    }

}

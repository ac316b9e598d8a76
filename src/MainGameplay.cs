/*
 * Holds scene references and a static pause flag, and maps a numeric id string to a city name: "2"
 * gives Munich.
 */
using UnityEngine;

public class MainGameplay : MonoBehaviour
{
	public PauseMenu pause_menu;
	public static bool paused;
	public GameObject vehicle;
	public GameObject minimap;
	public Route current_route;

	//short city names, by city id
	string[] city_names = new string[] { "Berlin", "Hamburg", "Munich", "Cologne", "Frankfurt", "Stuttgart", "Leipzig", "Dresden" };

	public string GetShortMapName(string map_id)
	{
		return city_names[int.Parse(map_id)];
	}
}

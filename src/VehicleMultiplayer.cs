/*
 * Drives a remote player's truck from values other code writes into its public sync fields and
 * setter methods. Each LateUpdate eases the transform toward syncPosition and syncRotation, places
 * a minimap icon, shows or hides a HUD label by distance to the local vehicle, spins nearby
 * wheels, flashes blinkers and plays the horn. Awake makes the rigidbody kinematic, gives the
 * cabin and doors one copy of main_material, creates the minimap icon and applies tuning, and
 * Start then switches every light off. SetTuning stores nameplate, wheel, paint and company-text
 * choices and rebuilds the truck's look through ApplyTuning.
 */
using UnityEngine;
using TMPro;

public class VehicleMultiplayer : MonoBehaviour
{
	public MainGameplay main;
	
	public Transform CenterOfMass;
	
	[HideInInspector]
	public string participant_id;
	[HideInInspector]
	public string username;

	[HideInInspector]
	public Vector3 syncPosition;
	[HideInInspector]
	public Quaternion syncRotation;
	[HideInInspector]
	public Vector3 syncVelocity;
	[HideInInspector]
	public int syncSpeed;

	/// <summary>
	/// Made kinematic in Awake, so physics never moves it and the pose comes only from the lerp in
	/// LateUpdate.
	/// </summary>
	Rigidbody rigidbody;

	public Transform hud_text_pos;
	public HUDText hud_text;

	public TextMesh destination_text;
	public TextMesh nameplate_text;
	public TextMeshPro company_text_l;
	public TextMeshPro company_text_r;
	public AudioSource sound_horn;
	public AudioSource sound_engine;
	bool playhorn = false;

	bool lights_state = false;

	bool hazards = false;

	/// <summary>
	/// Start of the current blink cycle, reset once a full second has passed, so lights that flash
	/// are lit from 0.65 s to about 1 s of each cycle.
	/// </summary>
	float last_update_blinkers;
	[HideInInspector]
	public bool leftBlinkers;
	[HideInInspector]
	public bool rightBlinkers;

	public GameObject projection_light;
	[HideInInspector]
	public int headlight_phase = 0;
	public VehicleLight[] stops;
	public VehicleLight[] blinkers_left;
	public VehicleLight[] blinkers_right;
	public VehicleLight[] low_beam;
	public VehicleLight[] high_beam;
	public VehicleLight[] rear_lights;
	
	public MeshRenderer cabin_renderer;
	public MeshRenderer doorf_renderer;
	public MeshRenderer doorr_renderer;
	public Material main_material;
	/// <summary>
	/// A per-truck copy, so paint and skin changes stay on this truck instead of on the
	/// main_material asset.
	/// </summary>
	Material m_main_material;

	//tuning
	int wheelsf_id;
	int wheelsr_id;
	int paint_id;

	public Transform[] wheel_pivots_f;
	public Transform[] wheel_pivots_r;

	public GameObject[] wheels_f;
	public GameObject[] wheels_r;
	/// <summary>
	/// Both start empty, so the ApplyTuning call in Awake writes blank texts until SetTuning
	/// supplies values.
	/// </summary>
	string nameplate_id = string.Empty; //text on the nameplate
	string company_id = string.Empty; //text on the vehicle

	public MpGPSTruck my_minimap_icon;

	public Transform trailer_pivot;
	GameObject trailer;
	
	void Awake()
	{
		main = GameObject.Find("Main").GetComponent<MainGameplay>();
		rigidbody = gameObject.GetComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		// centerOfMass is in local space, so the marker's world position is converted first.
		rigidbody.centerOfMass = transform.InverseTransformPoint(CenterOfMass.position);
		// Seeding the targets with the current pose keeps LateUpdate from pulling the truck toward
		// the origin before the first update arrives.
		syncPosition = rigidbody.position;
		syncRotation = rigidbody.rotation;
		syncVelocity = Vector3.zero;

		m_main_material = new Material(main_material);
		cabin_renderer.material = m_main_material;
		if(doorf_renderer != null)
		{
			doorf_renderer.material = m_main_material;
		}
		if(doorr_renderer != null)
		{
			doorr_renderer.material = m_main_material;
		}
		
		sound_engine.volume = 0.5f;
		sound_engine.spatialBlend = 7;
		sound_horn.spatialBlend = 1;
		sound_horn.minDistance = 15;

		GameObject g = GameObject.Instantiate(Resources.Load("gps_mp_truck"),Vector3.zero,Quaternion.identity) as GameObject;
		my_minimap_icon = g.GetComponent<MpGPSTruck>();

		my_minimap_icon.transform.parent = main.minimap.transform;
		// Runs before any SetTuning call, so wheel and paint ids are still their default of 0 and
		// design 0 is built at first.
		ApplyTuning();
	}
	
	// Use this for initialization
	void Start()
	{
		Blinkers(0, false);
		Headlights(0);
		RearLights(0);
		StopLights(0);
	}

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Returns a copy without the first byte, e.g. {7, 1, 2} gives {1, 2}; an empty array gives a
	/// length of -1 and throws.
	/// </summary>
	byte[] Identify(byte[] bytes)
	{
		byte[] newbytes = new byte[bytes.Length - 1];
		for (int i = 0; i < newbytes.Length; i++)
		{
			newbytes[i] = bytes[1 + i];
		}
		return newbytes;
	}
	
	void LateUpdate()
	{
		float dist = Vector3.Distance(transform.position, main.vehicle.transform.position);
		// Lerp clamps its factor at 1, so each frame closes a fixed share of the gap: about 25% at
		// 60 fps, and a full snap once a frame takes longer than 1/15 s.
		transform.position = Vector3.Lerp(transform.position, syncPosition, Time.deltaTime * 15f);
		transform.rotation = Quaternion.Lerp(transform.rotation, syncRotation, Time.deltaTime * 15f);

		if(my_minimap_icon != null)
		{
			// Follows the sync target rather than the smoothed transform, at a fixed height.
			my_minimap_icon.transform.position = new Vector3(syncPosition.x, 1005, syncPosition.z);
		}

		if(hud_text != null)
		{
			if(dist<200 && !MainGameplay.paused)
			{
				if(!hud_text.gameObject.activeSelf)
				{
					hud_text.gameObject.SetActive(true);
				}
			}
			else
			{
				if(hud_text.gameObject.activeSelf)
				{
					hud_text.gameObject.SetActive(false);
				}
			}
		}
		//wheels rotation based on truck speed
		if(dist < 50 && syncSpeed > 0)
		{
			for (int i = 0; i < wheels_f.Length; i++)
			{
				// Spin is per second: syncSpeed 20 turns each wheel 3600 degrees a second, 60
				// degrees a frame at 60 fps. Wheels removed by tuning id -1 are skipped.
				if (wheels_f[i] != null)
				{
					wheels_f[i].transform.Rotate(new Vector3(syncSpeed * 180 * Time.deltaTime, 0, 0));
				}
			}
			for (int i = 0; i < wheels_r.Length; i++)
			{
				if (wheels_r[i] != null)
				{
					wheels_r[i].transform.Rotate(new Vector3(syncSpeed * 180 * Time.deltaTime, 0, 0));
				}
			}
		}
		//blinkers
		if (hazards == false && (leftBlinkers || rightBlinkers))
		{
			// Left wins if both flags are set; with a full one-second cycle the chosen side is lit
			// for about 0.35 s and dark for 0.65 s.
			if (leftBlinkers)
			{
				if (Time.time - last_update_blinkers >= 0.65f)
				{
					Blinkers(-1, true);
				}
				else
				{
					Blinkers(-1, false);
				}
			}
			else if (rightBlinkers)
			{
				if (Time.time - last_update_blinkers >= 0.65f)
				{
					Blinkers(1, true);
				}
				else
				{
					Blinkers(1, false);
				}
			}
		}
		else if(hazards && !leftBlinkers && !rightBlinkers)
		{
			if (Time.time - last_update_blinkers >= 0.65f)
			{
				HazardLights(true);
			}
			else
			{
				HazardLights(false);
			}
		}
		else
		{
			// Reached with hazards off and no signal, or with hazards on while a signal flag is
			// set; both sides are forced dark every frame.
			HazardLights(false);
		}

		if (Time.time - last_update_blinkers >= 1f)
		{
			last_update_blinkers = Time.time;
		}

		if(playhorn)
		{
			if(!sound_horn.isPlaying)
			{
				sound_horn.Play();
			}
		}
		else
		{
			// Called every frame while the horn is off, which is harmless on a stopped source.
			sound_horn.Stop();
		}
	}

	void HazardLights(bool on)
	{
		for (int i = 0; i < blinkers_left.Length; i++)
		{
			blinkers_left[i].TurnLight(on);
		}
		for (int i = 0; i < blinkers_right.Length; i++)
		{
			blinkers_right[i].TurnLight(on);
		}
	}

	public void Horn(bool on)
	{
		playhorn = on;
	}

	/// <summary>
	/// Clears any turn signal first because the hazard branch in LateUpdate runs only when both
	/// signal flags are false.
	/// </summary>
	public void Hazards(bool on)
	{
		if (leftBlinkers || rightBlinkers)
		{
			TurnSignals(0);
		}
		if (on)
		{
			hazards = true;
		}
		else
		{
			hazards = false;
		}
	}

	/// <summary>
	/// -1 is left, 0 off, 1 right; other values are ignored. The opposite side is darkened at once,
	/// and the chosen side starts flashing in LateUpdate. Hazards is not cleared here, so a signal
	/// set while hazards are on leaves all blinkers dark.
	/// </summary>
	public void TurnSignals(int dir)
	{
		if (dir == -1)
		{
			Blinkers(1, false);
			leftBlinkers = true;
			rightBlinkers = false;
		}
		else if (dir == 0)
		{
			Blinkers(0, false);
			leftBlinkers = false;
			rightBlinkers = false;
		}
		else if (dir == 1)
		{
			Blinkers(-1, false);
			rightBlinkers = true;
			leftBlinkers = false;
		}
	}

	/// <summary>
	/// -1 or 1 sets one side to b without touching the flags; 0 darkens both sides and clears both
	/// flags; other values do nothing.
	/// </summary>
	public void Blinkers(int dir, bool b)
	{
		if (dir == -1)
		{
			for (int i = 0; i < blinkers_left.Length; i++)
			{
				blinkers_left[i].TurnLight(b);
			}
		}
		else if (dir == 1)
		{
			for (int i = 0; i < blinkers_right.Length; i++)
			{
				blinkers_right[i].TurnLight(b);
			}
		}
		else if (dir == 0)
		{
			for (int i = 0; i < blinkers_right.Length; i++)
			{
				blinkers_right[i].TurnLight(false);
			}
			for (int i = 0; i < blinkers_left.Length; i++)
			{
				blinkers_left[i].TurnLight(false);
			}
			leftBlinkers = false;
			rightBlinkers = false;
		}
	}

	/// <summary>
	/// Phase 1 lights low beams and tilts the projector 10 degrees with a 15 far clip, phase 2
	/// lights high beams at 5 degrees with a 50 far clip; neither clears the other set, so only
	/// phase 0 turns both off. Other values only update headlight_phase.
	/// </summary>
	public void Headlights(int phase)
	{
		if (phase == 0)
		{
			lights_state = false;
			projection_light.SetActive (false);
			for (int i = 0; i < low_beam.Length; i++)
			{
				low_beam [i].TurnLight (false);
			}
			for ( int i = 0; i < high_beam.Length; i++)
			{
				high_beam [i].TurnLight (false);
			}
		}
		else if (phase == 1)
		{
			lights_state = true;
			projection_light.SetActive (true);
			projection_light.transform.eulerAngles = new Vector3 (10f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
			projection_light.gameObject.GetComponent<Projector> ().farClipPlane = 15f;
			for (int i = 0; i < low_beam.Length; i++)
			{
				low_beam [i].TurnLight (true);
			}
		}
		else if (phase == 2)
		{
			lights_state = true;
			projection_light.SetActive (true);
			projection_light.transform.eulerAngles = new Vector3 (5f, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
			projection_light.gameObject.GetComponent<Projector> ().farClipPlane = 50f;
			for ( int i = 0; i < high_beam.Length; i++)
			{
				high_beam [i].TurnLight (true);
			}
		}
		headlight_phase = phase;
	}

	/// <summary>
	/// Only 1 turns the lights on; any other value turns them off, as in StopLights.
	/// </summary>
	public void RearLights(int s)
	{
		bool state = false;
		if(s == 1)
		{
			state = true;
		}
		for (int i = 0; i < rear_lights.Length; i++)
		{
			rear_lights [i].TurnLight (state);
		}
	}
	public void StopLights(int s)
	{
		bool state = false;
		if (s == 1)
		{
			state = true;
		}
		for (int i = 0; i < stops.Length; i++)
		{
			stops[i].TurnLight(state);
		}
	}

	/// <summary>
	/// Keeps one trailer at a time: e.g. t_id 3 destroys the old one, loads Trailers/trailer_3 at
	/// the pivot and parents it there so it follows the truck.
	/// </summary>
	public void SpawnTrailer(int t_id)
	{
		DestroyTrailer();
		trailer = GameObject.Instantiate(Resources.Load("Trailers/trailer_" + t_id), trailer_pivot.position, trailer_pivot.rotation) as GameObject;
		trailer.transform.parent = trailer_pivot;
	}

	public void DestroyTrailer()
	{
		if (trailer != null)
		{
			Destroy(trailer);
			// Destroy is deferred, so the field is cleared at once to keep a repeat call from
			// destroying it again.
			trailer = null;
		}
	}

	public void SetTuning(string m_nameplate_id, int m_wheelsf_id, int m_wheelsr_id,int m_paint_id, string m_company_text)
	{
		nameplate_id = m_nameplate_id;
		wheelsf_id = m_wheelsf_id;
		wheelsr_id = m_wheelsr_id;
		paint_id = m_paint_id;
		company_id = m_company_text;

		ApplyTuning();
	}
	
	public void ApplyTuning()
	{
		// Read from main's current route rather than from anything passed to SetTuning.
		destination_text.text = main.GetShortMapName(main.current_route.dest_city_id.ToString()).ToUpper();
		
		if(nameplate_id != string.Empty)
		{
			nameplate_text.text = nameplate_id;
		}
		else
		{
			nameplate_text.text = string.Empty;
		}

		string companyText = company_id;
		if(companyText != string.Empty)
		{
            // Tags become TextMeshPro colour tags, e.g. "[RED]Hi[/]" becomes
            // "<#ff0000>Hi</color>".
            companyText = companyText.Replace("[/]", "</color>");
            companyText = companyText.Replace("[BLACK]", "<#000000>");
            companyText = companyText.Replace("[WHITE]", "<#ffffff>");
            companyText = companyText.Replace("[RED]", "<#ff0000>");
            companyText = companyText.Replace("[GREEN]", "<#00ff00>");
            companyText = companyText.Replace("[BLUE]", "<#0000ff>");
            companyText = companyText.Replace("[YELLOW]", "<#ffff66>");
            companyText = companyText.Replace("[GRAY]", "<#a6a6a6>");
            companyText = companyText.Replace("[GREY]", "<#a6a6a6>");
            companyText = companyText.Replace("[PINK]", "<#ff3399>");
            companyText = companyText.Replace("[VIOLET]", "<#9900ff>");
            companyText = companyText.Replace("[BROWN]", "<#996633>");
			company_text_l.text = companyText;
			company_text_r.text = companyText;
		}
		else
		{
			company_text_l.text = string.Empty;
			company_text_r.text = string.Empty;
		}
		company_text_l.autoSizeTextContainer = true;
		company_text_r.autoSizeTextContainer = true;
		company_text_l.fontSizeMax = 5f;
		company_text_l.fontSizeMin = 1f;
		company_text_r.fontSizeMax = 5f;
		company_text_r.fontSizeMin = 1f;

		//front wheels
		int design = wheelsf_id;
		// Old wheels are destroyed even when the new id is -1; Unity's null check then treats
		// those slots as null, so LateUpdate skips them.
		for (int i = 0; i < wheels_f.Length; i++)
		{
			if (wheels_f[i] != null)
			{
				Destroy(wheels_f[i]);
			}
		}
		if (design != -1)
		{
			// Fills wheels_f by pivot index, so wheels_f needs at least as many slots as
			// wheel_pivots_f.
			for (int i = 0; i < wheel_pivots_f.Length; i++)
			{
				Quaternion rot = Quaternion.identity;
				// Pivots 0 and 2 are turned 180 degrees about the vertical axis; the rest keep
				// identity.
				if (i == 0 || i == 2)
				{
					rot = Quaternion.Euler(0,180,0);
				}
				wheels_f[i] = GameObject.Instantiate(Resources.Load("Wheels/wheel_f_" + design),wheel_pivots_f[i].position,rot) as GameObject;
				wheels_f[i].transform.parent = wheel_pivots_f[i];
				// Set again after parenting because the rotation given to Instantiate is in world
				// space.
				wheels_f[i].transform.localRotation = rot;
				wheels_f[i].layer = 24;
			}
		}
		//rear wheels
		design = wheelsr_id;
		for (int i = 0; i < wheels_r.Length; i++)
		{
			if (wheels_r[i] != null)
			{
				Destroy(wheels_r[i]);
			}
		}
		if (design != -1)
		{
			for (int i = 0; i < wheel_pivots_r.Length; i++)
			{
				Quaternion rot = Quaternion.identity;
				if (i == 0 || i == 2)
				{
					rot = Quaternion.Euler(0,180,0);
				}
				// With more than two rear pivots, the first two get the front model of the same
				// design, e.g. four pivots and design 2 load wheel_f_2 on pivots 0 and 1 and
				// wheel_r_2 on 2 and 3.
				if (wheel_pivots_r.Length > 2)
				{
					if (i < 2)
					{
						wheels_r[i] = GameObject.Instantiate(Resources.Load("Wheels/wheel_f_" + design),wheel_pivots_r[i].position,rot) as GameObject;
					}
					else
					{
						wheels_r[i] = GameObject.Instantiate(Resources.Load("Wheels/wheel_r_" + design), wheel_pivots_r[i].position, rot) as GameObject;
					}
				}
				else
				{
					wheels_r[i] = GameObject.Instantiate(Resources.Load("Wheels/wheel_r_" + design),wheel_pivots_r[i].position,rot) as GameObject;
				}
				wheels_r[i].transform.parent = wheel_pivots_r[i];
				wheels_r[i].transform.localRotation = rot;
				wheels_r[i].layer = 24;
			}
		}
		//paint
		design = paint_id;
		if (design != -1)
		{
			// Ids 0 to 13 are plain colours; 14 and above are skins drawn on colour 0, loading
			// "Skins/design" + (id - 14), so id 14 loads design0.
			if (design < 14)
			{
				cabin_renderer.material.color = VehiclePaints.GetColorByID(design);
				if(doorf_renderer != null)
				{
					doorf_renderer.material.color = VehiclePaints.GetColorByID(design);
				}
				if(doorr_renderer != null)
				{
					doorr_renderer.material.color = VehiclePaints.GetColorByID(design);
				}
				if(my_minimap_icon != null)
				{
					// Only plain colours recolour the minimap icon; skins leave its colour as it
					// was.
					my_minimap_icon.my_mat.SetColor("_Color", VehiclePaints.GetColorByID(design));
				}
			}
			else
			{
				cabin_renderer.material.color = VehiclePaints.GetColorByID(0);
				if(doorf_renderer != null)
				{
					doorf_renderer.material.color = VehiclePaints.GetColorByID(0);
				}
				if(doorr_renderer != null)
				{
					doorr_renderer.material.color = VehiclePaints.GetColorByID(0);
				}
				Texture skin = Resources.Load("Skins/design" + (design - 14)) as Texture;
				cabin_renderer.material.mainTexture = skin;
				if(doorf_renderer != null)
				{
					doorf_renderer.material.mainTexture = skin;
				}
				if(doorr_renderer != null)
				{
					doorr_renderer.material.mainTexture = skin;
				}
			}
		}
	}
}

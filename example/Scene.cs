// The host's part: the scene as the editor saves it, with the messages Unity sends its scripts.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects and resources, then sends Awake, OnEnable and Start to the store and the
/// truck; later calls only advance frames, change members or read state. Resources, PlayerPrefs,
/// Time and GameObject's live list are static, so they outlive one Scene.
/// </summary>
public class Scene : IDisposable
{
	/// <summary>
	/// Static and non-public methods are included so that message methods declared private, such as
	/// a private Awake, are still found.
	/// </summary>
	const BindingFlags Messages = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	public readonly MainGameplay main;
	public readonly InAppWrapper store;
	public readonly VehicleMultiplayer truck;

	public Scene()
	{
		// Time is static; restarting at 0 gives every new scene the same clock.
		Time.time = 0;
		MpGPSTruck icon = Add<MpGPSTruck>("gps_mp_truck");
		icon.my_mat = new Material();
		// Registered under this path so Resources.Load finds it; it is also a live object of the
		// scene itself.
		Resources.registered["gps_mp_truck"] = icon.gameObject;
		// Sets 0 to 2 of each kind exist, so any other number loads nothing.
		for (int i = 0; i < 3; i++)
		{
			Resources.registered["Wheels/wheel_f_" + i] = new GameObject("wheel_f_" + i);
			Resources.registered["Wheels/wheel_r_" + i] = new GameObject("wheel_r_" + i);
			Resources.registered["Skins/design" + i] = new Texture { name = "design" + i };
			Resources.registered["Trailers/trailer_" + i] = new GameObject("trailer_" + i);
		}

		main = Add<MainGameplay>("Main");
		main.pause_menu = Add<PauseMenu>("PauseMenu");
		// Every public Text field of the menu gets a label on an object named after the field.
		Wire(main.pause_menu, typeof(Text), name => Add<Text>(name));
		main.vehicle = new GameObject("Vehicle");
		main.minimap = new GameObject("Minimap");
		main.current_route = new Route { dest_city_id = 2 };

		store = Add<InAppWrapper>("InAppWrapper");
		store.main = main;

		truck = Add<VehicleMultiplayer>("VehicleMultiplayer");
		truck.transform.position = new Vector3(10, 0, 0);
		// Added before the messages are sent, so it is already on the truck's object when they
		// run.
		truck.gameObject.AddComponent<Rigidbody>();
		truck.CenterOfMass = new GameObject("CenterOfMass").transform;
		truck.hud_text_pos = new GameObject("hud_text_pos").transform;
		truck.hud_text = Add<HUDText>("hud_text");
		truck.destination_text = Add<TextMesh>("destination_text");
		truck.nameplate_text = Add<TextMesh>("nameplate_text");
		truck.company_text_l = Add<TextMeshPro>("company_text_l");
		truck.company_text_r = Add<TextMeshPro>("company_text_r");
		truck.sound_horn = Add<AudioSource>("sound_horn");
		truck.sound_engine = Add<AudioSource>("sound_engine");
		truck.projection_light = Add<Projector>("projection_light").gameObject;
		// Each lamp array field gets a left and a right lamp, e.g. low_beam gives low_beam_l and
		// low_beam_r.
		Wire(truck, typeof(VehicleLight[]), name => new[] { Add<VehicleLight>(name + "_l"), Add<VehicleLight>(name + "_r") });
		truck.main_material = new Material { name = "paint" };
		foreach (MeshRenderer renderer in new[] { truck.cabin_renderer = Add<MeshRenderer>("cabin"), truck.doorf_renderer = Add<MeshRenderer>("doorf"), truck.doorr_renderer = Add<MeshRenderer>("doorr") })
		{
			// Each renderer gets its own one-slot array, all holding the same material.
			renderer.materials = new[] { truck.main_material };
		}
		truck.wheel_pivots_f = Enumerable.Range(0, 2).Select(i => new GameObject("wheel_pivot_f" + i).transform).ToArray();
		truck.wheel_pivots_r = Enumerable.Range(0, 4).Select(i => new GameObject("wheel_pivot_r" + i).transform).ToArray();
		truck.wheels_f = new GameObject[2];
		truck.wheels_r = new GameObject[4];
		truck.trailer_pivot = new GameObject("trailer_pivot").transform;

		// Each message reaches both scripts before the next one is sent.
		Send("Awake");
		Send("OnEnable");
		Send("Start");
	}

	static T Add<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	// Fills each of the target's inspector fields of that type.
	static void Wire(object target, Type type, Func<string, object> make)
	{
		// GetFields returns only public fields, and the type must match exactly.
		foreach (FieldInfo field in target.GetType().GetFields().Where(f => f.FieldType == type))
		{
			field.SetValue(target, make(field.Name));
		}
	}

	public void Send(string message)
	{
		// Only the store and the truck get messages, store first; a script without that method is
		// skipped.
		foreach (MonoBehaviour script in new MonoBehaviour[] { store, truck })
		{
			script.GetType().GetMethod(message, Messages)?.Invoke(script, null);
		}
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// A fixed step: 60 frames advance Time.time by about one second.
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			Send("LateUpdate");
		}
	}

	// "frames N", or "truck|store|main MEMBER ARGS...": sets that field or calls that method.
	public void Command(string line)
	{
		// An empty line leaves no words and fails here; Program prints the error and reads on.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "frames")
		{
			Frames(int.Parse(words[1]));
			return;
		}
		// Any word other than truck or store means main.
		object target = words[0] == "truck" ? truck : words[0] == "store" ? store : main;
		FieldInfo field = target.GetType().GetField(words[1]);
		if (field != null)
		{
			// The rest of the line, spaces kept, becomes the value.
			field.SetValue(target, Parse(string.Join(" ", words.Skip(2)), field.FieldType));
			return;
		}
		MethodInfo method = target.GetType().GetMethod(words[1], Messages);
		ParameterInfo[] parameters = method.GetParameters();
		// Each parameter takes one word except the last, which takes the rest: "truck SetTuning
		// AB-123 1 2 3 [RED]Acme" passes AB-123, 1, 2, 3 and "[RED]Acme". Errors thrown inside the
		// method arrive wrapped, which is why Program prints the inner exception.
		method.Invoke(target, parameters.Select((p, i) => Parse(i == parameters.Length - 1 ? string.Join(" ", words.Skip(2 + i)) : words[2 + i], p.ParameterType)).ToArray());
	}

	static object Parse(string text, Type type)
	{
		if (type == typeof(Vector3) || type == typeof(Quaternion))
		{
			// Three comma-separated numbers without spaces, e.g. 20,0,8; a rotation is read as
			// Euler degrees.
			float[] v = text.Split(',').Select(float.Parse).ToArray();
			return type == typeof(Vector3) ? new Vector3(v[0], v[1], v[2]) : Quaternion.Euler(v[0], v[1], v[2]);
		}
		return Convert.ChangeType(text, type);
	}

	public string State()
	{
		PauseMenu menu = main.pause_menu;
		Material paint = truck.cabin_renderer.material;
		// A lamp field is listed when either of its lamps is lit.
		var lamps = typeof(VehicleMultiplayer).GetFields().Where(f => f.FieldType == typeof(VehicleLight[]) && ((VehicleLight[])f.GetValue(truck)).Any(l => l.gameObject.activeSelf));
		return $"truck {truck.transform.position} rotation {truck.transform.eulerAngles} icon {truck.my_minimap_icon.transform.position} {truck.my_minimap_icon.my_mat.color} label {(truck.hud_text.gameObject.activeSelf ? "shown" : "hidden")}\n"
			+ $"lamps on: {string.Join(" ", lamps.Select(f => f.Name))}; projector {(truck.projection_light.activeSelf ? truck.projection_light.transform.eulerAngles.x.ToString("F0") + " degrees, reach " + truck.projection_light.GetComponent<Projector>().farClipPlane : "off")}; horn {(truck.sound_horn.isPlaying ? "playing" : "silent")}\n"
			+ $"destination {truck.destination_text.text}, nameplate {truck.nameplate_text.text}, company {truck.company_text_l.text}\n"
			+ $"wheels {string.Join(" ", truck.wheels_f.Concat(truck.wheels_r).Where(w => w != null).Select(w => w.name))}; trailer {string.Join(" ", Enumerable.Range(0, 3).Select(i => GameObject.Find("trailer_" + i + "(Clone)")).Where(t => t != null).Select(t => t.name))}; skin {paint.mainTexture?.name ?? "none"}; paint {paint.color}\n"
			+ $"money {Level.GetMoney()}, remove ads {PlayerPrefs.GetInt("remove_ads")}, money label {menu.money_text.text}, prices {menu.price_money0.text} {menu.price_money1.text} {menu.price_money2.text} {menu.price_money3.text} {menu.price_money4.text} {menu.price_ads.text}";
	}

	// Unloading the scene: its scripts are disabled and its objects go.
	public void Dispose()
	{
		// Only Main's object is destroyed; the other objects stay in GameObject's live list, where
		// GameObject.Find can still reach them.
		Send("OnDisable");
		UnityEngine.Object.Destroy(main.gameObject);
	}
}

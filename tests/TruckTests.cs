/*
 * Checks the networked truck of a fresh scene per test by setting its synced fields or calling its
 * methods, then stepping 1/60 s frames. The scene puts the truck at x 10 and Time.time at 0, so
 * frame counts give known times; Dispose clears the static pause flag so it cannot carry into the
 * next test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TruckTests : IDisposable
{
	readonly Scene scene = new Scene();

	VehicleMultiplayer truck => scene.truck;

	static bool On(VehicleLight[] lamps) => lamps.All(l => l.gameObject.activeSelf);

	public void Dispose()
	{
		scene.Dispose();
		MainGameplay.paused = false;
	}

	[Fact]
	public void SpawnSetsUpTheTruckWithEveryLampOff()
	{
		Assert.Same(scene.main.minimap.transform, truck.my_minimap_icon.transform.parent);
		Assert.True(truck.gameObject.GetComponent<Rigidbody>().isKinematic);
		// MeshRenderer.material here returns the slot itself, so this holds only if the cabin slot
		// was given a Material other than main_material.
		Assert.NotSame(truck.main_material, truck.cabin_renderer.material);
		// The scene's route has city id 2, Munich, expected here in capitals.
		Assert.Equal("MUNICH", truck.destination_text.text);
		Assert.DoesNotContain(new[] { truck.stops, truck.blinkers_left, truck.blinkers_right, truck.low_beam, truck.high_beam, truck.rear_lights }
			.SelectMany(l => l), l => l.gameObject.activeSelf);
	}

	[Fact]
	public void FollowsTheNetworkPoseWithLabelAndWheelsByDistance()
	{
		truck.syncPosition = new Vector3(20, 0, 8);
		truck.syncRotation = Quaternion.Euler(0, 90, 0);
		Quaternion wheel = truck.wheels_f[0].transform.rotation;
		scene.Frames(1);
		// One frame is expected to move the truck a quarter of the way from x 10 toward 20, and
		// its turn toward 90 degrees only partly.
		Assert.Equal(12.5f, truck.transform.position.x, 3);
		Assert.InRange(truck.transform.eulerAngles.y, 1, 89);
		// The icon is expected at the synced position itself, raised to 1005, not at the truck's
		// eased position.
		Assert.Equal(new Vector3(20, 1005, 8), truck.my_minimap_icon.transform.position);
		Assert.True(truck.hud_text.gameObject.activeSelf);
		Assert.Equal(wheel, truck.wheels_f[0].transform.rotation);

		truck.syncSpeed = 10;
		scene.Frames(1);
		Assert.NotEqual(wheel, truck.wheels_f[0].transform.rotation);
		MainGameplay.paused = true;
		scene.Frames(1);
		Assert.False(truck.hud_text.gameObject.activeSelf);

		MainGameplay.paused = false;
		truck.syncPosition = new Vector3(300, 0, 0);
		// Sixty frames toward x 300; after that the wheels are expected to stand still and the
		// label to stay hidden.
		scene.Frames(60);
		wheel = truck.wheels_f[0].transform.rotation;
		scene.Frames(1);
		Assert.Equal(wheel, truck.wheels_f[0].transform.rotation);
		Assert.False(truck.hud_text.gameObject.activeSelf);
	}

	[Fact]
	public void TurnSignalsAndHazardsBlinkOnTheOneSecondCycle()
	{
		truck.TurnSignals(-1);
		// Time.time rises 1/60 per frame from 0, so the checks below fall near 0.5, 0.75, 0.77,
		// 0.78 and 1.12 seconds; the lamps are expected dark at the first and last and lit in
		// between.
		scene.Frames(30);
		Assert.False(On(truck.blinkers_left));
		scene.Frames(15);
		Assert.True(On(truck.blinkers_left));
		Assert.False(On(truck.blinkers_right));

		truck.TurnSignals(1);
		Assert.False(On(truck.blinkers_left));
		scene.Frames(1);
		Assert.True(On(truck.blinkers_right));
		truck.TurnSignals(0);
		Assert.False(On(truck.blinkers_right));

		truck.Hazards(true);
		scene.Frames(1);
		Assert.True(On(truck.blinkers_left) && On(truck.blinkers_right));
		scene.Frames(20);
		Assert.False(On(truck.blinkers_left) || On(truck.blinkers_right));
	}

	[Fact]
	public void HornSoundsUntilReleased()
	{
		truck.Horn(true);
		scene.Frames(30);
		// The scene's clock starts at 0, so 30 frames give about half a second of playback.
		Assert.True(truck.sound_horn.time > 0.4f);
		truck.Horn(false);
		scene.Frames(1);
		Assert.False(truck.sound_horn.isPlaying);
	}

	[Fact]
	public void HeadlightsSetTheBeamsAndTheProjector()
	{
		Projector projector = truck.projection_light.GetComponent<Projector>();
		truck.Headlights(1);
		Assert.True(On(truck.low_beam));
		Assert.False(On(truck.high_beam));
		// Low beam pitches the projector 10 degrees with reach 15; high beam, 5 degrees and reach
		// 50.
		Assert.Equal(10f, truck.projection_light.transform.eulerAngles.x, 3);
		Assert.Equal(15f, projector.farClipPlane);

		truck.Headlights(2);
		Assert.True(On(truck.low_beam) && On(truck.high_beam));
		Assert.Equal(5f, truck.projection_light.transform.eulerAngles.x, 3);
		Assert.Equal(50f, projector.farClipPlane);

		truck.Headlights(0);
		Assert.False(On(truck.low_beam) || On(truck.high_beam) || truck.projection_light.activeSelf);
	}

	[Fact]
	public void RearAndStopLightsSwitch()
	{
		truck.RearLights(1);
		truck.StopLights(1);
		Assert.True(On(truck.rear_lights) && On(truck.stops));
		truck.RearLights(0);
		truck.StopLights(0);
		Assert.False(On(truck.rear_lights) || On(truck.stops));
	}

	[Fact]
	public void TuningSetsLetteringWheelsAndPaint()
	{
		// Arguments: plate, front wheel set, rear wheel set, paint id and company text, whose
		// [NAME] tags become colour tags and whose [/] closes one.
		truck.SetTuning("AB-123", 1, 2, 3, "[RED]Acme[/] [GREY]Haulage");
		Assert.Equal("AB-123", truck.nameplate_text.text);
		Assert.Equal("<#ff0000>Acme</color> <#a6a6a6>Haulage", truck.company_text_r.text);
		Assert.Equal(new[] { "wheel_f_1(Clone)", "wheel_f_1(Clone)" }, truck.wheels_f.Select(w => w.name));
		// The four rear pivots get two wheels of set 2's front model and two of its rear model.
		Assert.Equal(new[] { "wheel_f_2(Clone)", "wheel_f_2(Clone)", "wheel_r_2(Clone)", "wheel_r_2(Clone)" }, truck.wheels_r.Select(w => w.name));
		Assert.Equal(VehiclePaints.GetColorByID(3), truck.cabin_renderer.material.color);
		Assert.Equal(VehiclePaints.GetColorByID(3), truck.my_minimap_icon.my_mat.color);

		truck.SetTuning("", -1, -1, 14, "");
		// -1 removes every wheel; destroyed objects compare equal to null through Object's
		// operator.
		Assert.All(truck.wheels_f.Concat(truck.wheels_r), w => Assert.True(w == null));
		truck.syncSpeed = 10;
		scene.Frames(1);
		// Paint 14, one past the 14 colours, is expected to give the design0 skin, read after a
		// frame with the truck moving; 30 leaves no texture.
		Assert.Equal("design0", truck.cabin_renderer.material.mainTexture.name);
		truck.SetTuning("", -1, -1, 30, "");
		Assert.Null(truck.cabin_renderer.material.mainTexture);
	}

	[Fact]
	public void TrailerIsHitchedReplacedAndRemoved()
	{
		truck.SpawnTrailer(1);
		Assert.Same(truck.trailer_pivot, GameObject.Find("trailer_1(Clone)").transform.parent);
		truck.SpawnTrailer(2);
		// Spawning another trailer removes the first; GameObject.Find sees only objects still in
		// the live list.
		Assert.Null(GameObject.Find("trailer_1(Clone)"));
		Assert.NotNull(GameObject.Find("trailer_2(Clone)"));
		truck.DestroyTrailer();
		Assert.Null(GameObject.Find("trailer_2(Clone)"));
	}
}

/*
 * Drives the example's level through Program's hooks and checks the car controller, the controls
 * switch and the AI wheel against figures worked out by hand. Each test reloads the level through
 * Load, then runs frames with RunFrame or calls the car's methods directly, and asserts on velo,
 * position, rotation, sounds and effect objects. Nothing here resets Time.time, so tests compare
 * times only relative to their own frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in keeps Time, PlayerPrefs and the pending calls in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Figures: MaxSpeed 0.1, MinSpeed 0.02, MaxSteer 10, gearValues {0, 0.02, 0.04, 0.06, 0.08} and a
// deltaTime of 0.02, as the example's level and frame set them.
public class GameTests
{
	/// <summary>
	/// Reads Program.car on each use, so after a reload, as in the ChangeCtrls test, it is the new
	/// level's car.
	/// </summary>
	static TransformCarController car { get { return Program.car; } }

	static void Load(string controller = "isTilt")
	{
		// Saved before LoadLevel so the Awake and Start calls made inside it see this choice.
		PlayerPrefs.SetString("Controller", controller);
		Program.LoadLevel();
	}

	static void Frames(int count, float steer, float accel)
	{
		// Each frame is 0.02 s with no button pressed.
		for (int i = 0; i < count; i++)
			Program.RunFrame(steer, accel);
	}

	static AudioSource Sound(int index)
	{
		// Indexes follow the order LoadLevel added the four sources: 0 engine, 2 brake (the only
		// one with a finite 0.5 s clip), 3 idle, as Report labels them.
		return car.GetComponents<AudioSource>()[index];
	}

	static int TiresOn(string side)
	{
		// Counts the five tireBack effects of one side (Smoke, Mud, Spark, Dust, Ice), so 5 means
		// all are on.
		return Program.level.Count(o => o.name.StartsWith("tireBack" + side) && o.activeSelf);
	}

	// The car starts where the next frame's steering and sparks read it.
	static void PlaceAt(float x)
	{
		// Transform is a class, so this writes the car's position in place.
		car.transform.position.x = x;
	}

	// Job 1
	[Fact]
	public void DriveAcceleratesForwardAndTiltsTheNose()
	{
		Load();
		// velo climbs 0.002 a frame to 0.01, and z adds each frame's velo: 0.002 + 0.004 + 0.006 +
		// 0.008 + 0.01 = 0.03.
		Frames(5, 0f, 1f);
		Assert.Equal(0.01, car.velo, 4);
		Assert.Equal(0.03, car.transform.position.z, 4);
		Assert.Equal(0.5, car.transform.position.y, 4);
		// The shift into first gear on the first frame sets -0.75; then -0.2 a frame until past -1.5.
		Assert.Equal(-1.55, car.CarRotation.x, 4);
		// Already past -1.5, so the tilt holds at -1.55.
		Frames(1, 0f, 1f);
		Assert.Equal(-1.55, car.CarRotation.x, 4);
		Frames(1, 0f, 0f);
		Assert.Equal(0.014, car.velo, 4);
		// With no accel the nose comes back 0.2, from -1.55 to -1.35.
		Assert.Equal(-1.35, car.CarRotation.x, 4);
	}

	// Job 2
	[Fact]
	public void SteeringMovesXFromTheCurrentXAndSetsTheYaw()
	{
		Load();
		Frames(1, 1f, 0f);
		Assert.Equal(0.18, car.transform.position.x, 4);
		Assert.Equal(9.2, car.CarRotation.y, 4);
		// x moves by 0.18 × steer from where it was: 0.18 − 0.09 = 0.09. The yaw is set anew
		// rather than added: -4.3, not 4.9.
		Frames(1, -0.5f, 0f);
		Assert.Equal(0.09, car.transform.position.x, 4);
		Assert.Equal(-4.3, car.CarRotation.y, 4);
	}

	// Job 3
	[Fact]
	public void DistanceKeepsTheFurthestZ()
	{
		Load();
		Frames(5, 0f, 1f);
		// Read before the car moves, so it is the z of the frame before: 0.02 of 0.03.
		Assert.Equal(0.02, car.distanceCovered, 4);
		// A negative velo drives z below zero while distanceCovered keeps the furthest z reached,
		// 0.03.
		car.velo = -0.05f;
		Frames(2, 0f, 0f);
		Assert.True(car.transform.position.z < 0f);
		Assert.Equal(0.03, car.distanceCovered, 4);
	}

	// Job 4
	[Fact]
	public void GearsClimbAtTheVeloThresholdsAndSetThePitch()
	{
		Load();
		List<int> gears = new List<int>();
		// At 0.002 a frame velo passes the top threshold 0.08 well inside 60 frames.
		for (int i = 0; i < 60; i++)
		{
			int gear = car.gear;
			float velo = car.velo;
			Program.RunFrame(0f, 1f);
			if (car.gear == gear)
				continue;
			gears.Add(car.gear);
			// The first velo strictly above the new gear's threshold.
			Assert.True(car.gear == 1 || (velo <= car.gearValues[car.gear - 1] && car.velo > car.gearValues[car.gear - 1]));
			// The pitch set on a change is 1.0 in first gear and rises 0.05 a gear to 1.2 in
			// fifth.
			Assert.Equal(0.95 + 0.05 * car.gear, Sound(0).pitch, 4);
			Assert.Equal(-0.75, car.CarRotation.x, 4);
			Assert.True(car.isGearChanging);
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, gears);
	}

	// Job 5
	[Fact]
	public void EngineIdleAndBrakeSoundsFollowTheGearAndSpeed()
	{
		Load();
		Frames(2, 0f, 1f);
		Assert.True(Sound(0).mute);
		Assert.Equal(1, Sound(0).pitch, 4);
		Assert.False(Sound(3).mute);
		Assert.True(Sound(3).isPlaying);
		Assert.Equal(1.2, Sound(3).pitch, 4);

		// 0.03 is past the 0.02 threshold, so the next frames shift into second gear.
		car.velo = 0.03f;
		Frames(2, 0f, 1f);
		Assert.Equal(2, car.gear);
		Assert.False(Sound(0).mute);
		Assert.True(Sound(3).mute);
		Assert.Equal(1.05 + 2 * 0.0008, Sound(0).pitch, 4);

		Assert.False(Sound(2).isPlaying);
		// 0.085 is above half of MaxSpeed (0.05), so braking starts the brake clip.
		car.velo = 0.085f;
		Frames(1, 0f, -1f);
		Assert.True(Sound(2).isPlaying);
		Assert.Equal(1.15, Sound(0).pitch, 4);
		Frames(1, 0f, -1f);
		// Play ran before Time.time advanced, so two frames later the clip is 0.04 s in, inside
		// its 0.5 s length.
		Assert.Equal(0.04, Sound(2).time, 4);
		Assert.Equal(1.141, Sound(0).pitch, 4);
	}

	// Job 6
	[Fact]
	public void SparksLightPastTheRightEdgeAndGoOutInTheMiddle()
	{
		Load();
		// After 20 frames x is 20 × 0.18 = 3.6. The 21st frame starts there and is the first to
		// show sparks, so the edge lies above 3.42 and at most 3.6.
		Frames(20, 1f, 0f);
		Assert.False(car.sparkRight.activeSelf);
		Frames(1, 1f, 0f);
		Assert.True(car.sparkRight.activeSelf);
		Assert.False(car.sparkLeft.activeSelf);
		Assert.Equal(5, TiresOn("Right"));
		Assert.True(car.smokeCar.activeSelf);
		// x goes 3.78, 3.6, 3.42: the third frame starts inside the edge.
		Frames(3, -1f, 0f);
		Assert.False(car.sparkRight.activeSelf);
		Assert.Equal(0, TiresOn("Right"));
		Assert.False(car.smokeCar.activeSelf);
	}

	// Job 7
	[Fact]
	public void DestroyedCarSlowsRollsOnAndIgnoresSteering()
	{
		Load();
		car.velo = 0.01f;
		car.isDestroyed = true;
		// velo falls 0.002 a frame, 0.008 then 0.006, and z adds both: 0.014. Steering and accel
		// are ignored.
		Frames(2, 1f, 1f);
		Assert.Equal(0.006, car.velo, 4);
		Assert.Equal(0.014, car.transform.position.z, 4);
		Assert.Equal(0, car.transform.position.x, 4);
		Assert.Equal(0, car.CarRotation.y, 4);
	}

	// Job 8
	[Fact]
	public void OnlyAPlayerBumpPushesTheCarUp()
	{
		Load();
		Program.Hit("Wall");
		Assert.Equal(0, car.GetComponent<Rigidbody>().addedForce.y);
		Program.Hit("Player2");
		// Only the object named Player2 gives an upward push of 15; the Wall adds nothing.
		Assert.Equal(15, car.GetComponent<Rigidbody>().addedForce.y);
	}

	// Job 9
	[Fact]
	public void ChangeCtrlsTogglesSavesAndReloadsWithTheOtherSet()
	{
		Load("isTilt");
		ChangeControl first = Program.changeControl;
		Assert.True(first.Ctrls[0].activeSelf);
		Assert.False(first.Ctrls[1].activeSelf);

		// The button asks for a level; RunFrame loads it after the frame, so changeControl is a
		// new object.
		Program.RunFrame(0f, 0f, "ChangeCtrls");
		Assert.NotSame(first, Program.changeControl);
		Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller", null));
		Assert.Equal("isAnalog", Program.changeControl.selectedCtrl);
		Assert.False(Program.changeControl.Ctrls[0].activeSelf);
		Assert.True(Program.changeControl.Ctrls[1].activeSelf);

		Program.RunFrame(0f, 0f, "ChangeCtrls");
		Assert.Equal("isTilt", Program.changeControl.selectedCtrl);
		Assert.True(Program.changeControl.Ctrls[0].activeSelf);
	}

	// Job 10
	[Fact]
	public void AIWheelTurnsMinus45DegreesAboutXEachFrame()
	{
		Load();
		Frames(2, 0f, 0f);
		Quaternion q = Program.wheel.transform.localRotation;
		// -90 degrees about X: (sin -45°, 0, 0, cos -45°).
		Assert.Equal(-0.7071, q.x, 4);
		Assert.Equal(0, q.y, 4);
		Assert.Equal(0, q.z, 4);
		Assert.Equal(0.7071, q.w, 4);
	}

	/// <summary>
	/// Rows are start velo, accel, velo after one frame and whether braking: 0.011 adds 0.002, 0.01
	/// brakes by 0.01, MaxSpeed caps at 0.1 and MinSpeed holds at 0.02.
	/// </summary>
	[Theory]
	[InlineData(0.055f, 0.011f, 0.057f, false)]
	[InlineData(0.1f, 1f, 0.1f, false)]
	[InlineData(0.055f, 0.01f, 0.045f, true)]
	[InlineData(0.02f, -1f, 0.02f, true)]
	[InlineData(0.055f, 0f, 0.053f, false)]
	[InlineData(0.01f, 0f, 0.012f, false)]
	public void AccelAbove001SpeedsUpZeroCoastsAndTheRestBrakes(float velo, float accel, float expected, bool braking)
	{
		Load();
		car.velo = velo;
		Frames(1, 0f, accel);
		Assert.Equal(expected, car.velo, 4);
		Assert.Equal(braking, car.isBraking);
	}

	[Fact]
	public void NoseTiltsOnlyWhileAccelIsAbove016()
	{
		Load();
		car.gear = 1;
		car.velo = 0.01f;
		car.CarRotation.x = -1f;
		// 0.17 tilts the nose a further 0.2; 0.16 brings it back 0.2.
		Frames(1, 0f, 0.17f);
		Assert.Equal(-1.2, car.CarRotation.x, 4);
		Frames(1, 0f, 0.16f);
		Assert.Equal(-1.0, car.CarRotation.x, 4);
	}

	[Fact]
	public void GearThresholdsAreStrictAndPitchIsSetOnlyOnAChange()
	{
		Load();
		car.velo = 0.04f;
		// 0.04 equals the third threshold, and only a velo strictly above it counts, so the gear
		// is 2.
		car.CalculateGear();
		Assert.Equal(2, car.gear);
		Sound(0).pitch = 1.3f;
		// Same gear, so the hand-set 1.3 survives.
		car.CalculateGear();
		Assert.Equal(1.3, Sound(0).pitch, 4);
		car.velo = 0.5f;
		car.CalculateGear();
		Assert.Equal(5, car.gear);
		Assert.Equal(1.2, Sound(0).pitch, 4);
	}

	[Fact]
	public void GearChangingIsDeferredAndEndsAfter015Seconds()
	{
		Load();
		// Move alone leaves isGearChanging false until RunDueInvokes runs the deferred call.
		car.Move(0f, 1f);
		Assert.Equal(1, car.gear);
		Assert.False(car.isGearChanging);
		MonoBehaviour.RunDueInvokes();
		Assert.True(car.isGearChanging);
		// Seven frames are 0.14 s, short of 0.15; the eighth reaches 0.16 and ends the change.
		Frames(7, 0f, 0f);
		Assert.True(car.isGearChanging);
		Frames(1, 0f, 0f);
		Assert.False(car.isGearChanging);
	}

	[Fact]
	public void EnginePitchStopsNear14AndSlowingStopsNear1091()
	{
		Load();
		car.gear = 3;
		Sound(0).pitch = 1.4f;
		car.addsound();
		car.addsound();
		// The first call lifts 1.4 by 0.0008; the second adds nothing.
		Assert.Equal(1.4008, Sound(0).pitch, 4);
		// Second gear above 1.4 goes back to the idle sound.
		car.gear = 2;
		car.addsound();
		Assert.Equal(1, Sound(0).pitch, 4);

		Sound(0).pitch = 1.1f;
		car.lesssound();
		car.lesssound();
		// Of the two calls only one lowers the pitch, by 0.009: 1.1 − 0.009 = 1.091.
		Assert.Equal(1.091, Sound(0).pitch, 4);
	}

	[Fact]
	public void BrakeSoundNeedsBrakingAtHalfMaxSpeed()
	{
		Load();
		car.velo = 0.08f;
		Frames(1, 0f, 0f);
		car.velo = 0.055f;
		// As in the theory row, braking takes 0.055 to 0.045, below 0.05, so the clip does not
		// start.
		Frames(1, 0f, -1f);
		Assert.False(Sound(2).isPlaying);
	}

	[Fact]
	public void SparksLightPastTheLeftEdge()
	{
		Load();
		// The next frame starts past the left edge.
		PlaceAt(-4f);
		Frames(1, 0f, 0f);
		Assert.True(car.sparkLeft.activeSelf);
		Assert.False(car.sparkRight.activeSelf);
		Assert.Equal(5, TiresOn("Left"));
		Assert.Equal(0, TiresOn("Right"));
		Assert.True(car.smokeCar.activeSelf);
	}

	[Fact]
	public void BelowHealth20TireEffectsAndSmokeStayOn()
	{
		Load();
		// Below 20 health the right tires and smoke stay on after the car is back in the middle.
		car.health = 19f;
		PlaceAt(4f);
		Frames(1, 0f, 0f);
		PlaceAt(0f);
		Frames(1, 0f, 0f);
		Assert.False(car.sparkRight.activeSelf);
		Assert.Equal(5, TiresOn("Right"));
		Assert.True(car.smokeCar.activeSelf);
	}

	[Fact]
	public void DestroyedCarShowsNoSparks()
	{
		Load();
		PlaceAt(4f);
		Frames(1, 0f, 0f);
		// Once destroyed the car shows no effects, even past the edge.
		car.isDestroyed = true;
		Frames(1, 0f, 0f);
		Assert.False(car.sparkRight.activeSelf);
		Assert.Equal(0, TiresOn("Right"));
		Assert.False(car.smokeCar.activeSelf);
	}

	[Fact]
	public void AnUnknownSavedControllerChangesNeitherSet()
	{
		// An unknown saved value leaves both sets active, as the level made them.
		Load("isJoystick");
		Assert.True(Program.changeControl.Ctrls[0].activeSelf);
		Assert.True(Program.changeControl.Ctrls[1].activeSelf);
	}
}

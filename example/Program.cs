using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the engine's part on the stand-in: loads the level, runs its frames with the player's input
// read from standard input, reports collisions, and prints the car's state after each frame.
public static class Program
{
	// The effects the car's controller switches on and off, by field name.
	static readonly string[] effects = {
		"sparkLeft", "sparkRight", "smokeCar",
		"tireBackLeftSmoke1", "tireBackLeftMud1", "tireBackLeftSpark1", "tireBackLeftDust1", "tireBackLeftIce1",
		"tireBackRightSmoke1", "tireBackRightMud1", "tireBackRightSpark1", "tireBackRightDust1", "tireBackRightIce1" };

	public static List<GameObject> level;
	public static TransformCarController car;
	public static ChangeControl changeControl;
	public static AICarWheel wheel;

	// Builds the level as the inspector sets it up, then runs Awake and Start on every behaviour.
	public static void LoadLevel()
	{
		Application.loadedLevelName = "Level";
		level = new List<GameObject>();
		GameObject carObject = Add("Car");
		carObject.transform.position = new Vector3(0f, 0.5f, 0f);
		for (int i = 0; i < 4; i++)
			carObject.AddComponent<AudioSource>();
		carObject.GetComponents<AudioSource>()[2].clipLength = 0.5f; // the brake clip; the others loop
		carObject.AddComponent<Rigidbody>();
		car = carObject.AddComponent<TransformCarController>();
		car.MaxSpeed = 0.1f;
		car.MinSpeed = 0.02f;
		car.MaxSteer = 10f;
		car.gearValues = new float[] { 0f, 0.02f, 0.04f, 0.06f, 0.08f };
		foreach (string effect in effects)
		{
			GameObject effectObject = Add(effect);
			effectObject.SetActive(false);
			typeof(TransformCarController).GetField(effect).SetValue(car, effectObject);
		}

		changeControl = Add("ChangeControl").AddComponent<ChangeControl>();
		changeControl.Ctrls = new GameObject[] { Add("TiltControls"), Add("AnalogControls") };

		Add("AICar");
		wheel = Add("AICarWheel").AddComponent<AICarWheel>();
		AICarsSpawner spawner = Add("AICarsSpawner").AddComponent<AICarsSpawner>();
		spawner.CarsSpawnPoint = Add("CarsSpawnPoint").transform;
		spawner.startPoint = Add("StartPoint").transform;
		spawner.endPoint = Add("EndPoint").transform;

		foreach (GameObject gameObject in level)
			gameObject.SendMessage("Awake");
		foreach (GameObject gameObject in level)
			gameObject.SendMessage("Start");
	}

	static GameObject Add(string name)
	{
		GameObject gameObject = new GameObject(name);
		level.Add(gameObject);
		return gameObject;
	}

	// One frame: the button (if any) is down during it; a level asked for is loaded after it.
	public static void RunFrame(float steer, float accel, string button = null)
	{
		Time.deltaTime = 0.02f;
		CrossPlatformInput.buttonDown = button;
		foreach (GameObject gameObject in level)
			gameObject.SendMessage("Update");
		CrossPlatformInput.buttonDown = null;
		car.Move(steer, accel);
		Time.time += Time.deltaTime;
		MonoBehaviour.RunDueInvokes();
		if (Application.levelToLoad != null)
		{
			Application.levelToLoad = null;
			LoadLevel();
		}
	}

	// The engine reports that the car hit an object of this name.
	public static void Hit(string name)
	{
		car.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject(name).AddComponent<Collider>()));
	}

	public static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		LoadLevel();
		int frame = 0;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float steer, accel, health;
			if (words.Length == 0)
				continue;
			if (words.Length == 2 && words[0] == "hit")
				Hit(words[1]);
			else if (words.Length == 2 && words[0] == "health" && Read(words[1], out health))
				car.health = health;
			else if (words.Length == 1 && words[0] == "destroy")
				car.isDestroyed = true;
			else if (words.Length >= 2 && words.Length <= 3 && Read(words[0], out steer) && Read(words[1], out accel))
			{
				RunFrame(steer, accel, words.Length == 3 ? words[2] : null);
				Console.WriteLine(Report(++frame));
			}
			else
				Console.Error.WriteLine("cannot read: " + line);
		}
	}

	static bool Read(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static string Report(int frame)
	{
		Vector3 p = car.transform.position;
		AudioSource[] sounds = car.GetComponents<AudioSource>();
		int tires = level.Count(o => o.name.StartsWith("tireBack") && o.activeSelf);
		Quaternion q = wheel.transform.localRotation;
		// The wheel turns only about X, so its angle is twice the angle of (w, x).
		float wheelAngle = 2f * MathF.Atan2(q.x, q.w) * 180f / MathF.PI;
		if (wheelAngle > 180f)
			wheelAngle -= 360f;
		else if (wheelAngle <= -180f)
			wheelAngle += 360f;
		return $"frame={frame} z={p.z:0.####} x={p.x:0.####} y={p.y:0.####} velo={car.velo:0.####} gear={car.gear} " +
			$"changing={(car.isGearChanging ? "true" : "false")} dist={car.distanceCovered:0.####} " +
			$"tilt={car.CarRotation.x:0.####} yaw={car.CarRotation.y:0.####} pitch={sounds[0].pitch:0.####} " +
			$"engine={(sounds[0].mute ? "muted" : "on")} idle={(sounds[3].mute ? "muted" : "on")} " +
			$"brake={(sounds[2].isPlaying ? "playing" : "quiet")} " +
			$"sparks={Which(car.sparkLeft.activeSelf, car.sparkRight.activeSelf, "left", "right")} tires={tires} " +
			$"smoke={(car.smokeCar.activeSelf ? "on" : "off")} force={car.GetComponent<Rigidbody>().addedForce.y:0.####} " +
			$"ctrl={changeControl.selectedCtrl} " +
			$"controls={Which(changeControl.Ctrls[0].activeSelf, changeControl.Ctrls[1].activeSelf, "tilt", "analog")} " +
			$"wheel={wheelAngle:0.####}";
	}

	static string Which(bool first, bool second, string firstName, string secondName)
	{
		return first && second ? "both" : first ? firstName : second ? secondName : "none";
	}
}

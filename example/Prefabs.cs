/*
 * Builds the game's prefabs from code and registers each under its resource path with Host.Prefab,
 * pairing a path with a factory. Most factories are a single GameObject with components. Weapon,
 * HangarTank and Tank assemble hierarchies through Model, Skin, Track, Arrow and Sound. The shared
 * TankBody material goes on every model renderer, and Tank wires its TankController, TankPhysics,
 * skin, tracks and sounds to child transforms it creates. GameOverWindow is public so the battle
 * scene can build it onto its own canvas.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The prefabs that the game loads by path or that its data names: the shared services, the tank, its
/// weapon and bonus models and effects.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// The body material that skins are copied from, shared by the tank and weapon models.
	/// </summary>
	public static readonly Material TankBody = new Material { name = "TankBody" };
	/// <summary>
	/// The single material that every track renderer shares.
	/// </summary>
	static readonly Material TrackMaterial = new Material { name = "Track" };

	public static void Register()
	{
		Host.Prefab("Prefab/Game/StaticController", () => new GameObject("StaticController", typeof(StaticController)));
		Host.Prefab("Prefab/LoadLevel", () => new GameObject("LoadLevel", typeof(LoadLevel)));
		Host.Prefab("Prefab/Camera", () => new GameObject("Camera", typeof(Camera), typeof(AmplifyColorEffect), typeof(BlurOptimized)));
		Host.Prefab("Prefab/Game/ExplosionController", () => new GameObject("ExplosionController", typeof(ExplosionController)));
		Host.Prefab("Prefab/Game/BulletController", () => new GameObject("BulletController", typeof(BulletController)));
		Host.Prefab("Prefab/Game/CollectableItemsController", () => new GameObject("CollectableItemsController", typeof(CollectableItemsController)));
		// Registered with a null parent, so this window is built at the scene root.
		Host.Prefab("Prefab/Game/Windows/GameOverWindow", () => GameOverWindow(null));

		// In an expression here, the simple name Weapon means this class's Weapon method, so
		// global:: reaches the type's enum. The last argument is the fire point's distance along
		// z: 1 for the machine gun, 3 for the main gun and 1.5 for the rocket launcher.
		Host.Prefab("Prefab/Weapons/Machinegun", () => Weapon("Machinegun", global::Weapon.WeaponType.Machingun, 1f));
		Host.Prefab("Prefab/Weapons/Maingun", () => Weapon("Maingun", global::Weapon.WeaponType.Maingun, 3f));
		Host.Prefab("Prefab/Weapons/RocketLauncher", () => Weapon("RocketLauncher", global::Weapon.WeaponType.Rocket, 1.5f));
		Host.Prefab("Prefab/Bonuses/ArmorPlates", () => Model("ArmorPlates", null));
		Host.Prefab("Prefab/Bonuses/ArmorSpikes", () => Model("ArmorSpikes", null));
		Host.Prefab("Prefab/Effects/MuzzleFlash", () => new GameObject("MuzzleFlash", typeof(ParticleSystem)));
		Host.Prefab("Prefab/Effects/EmsWave", () => new GameObject("EmsWave", typeof(ParticleSystem)));
		Host.Prefab("Prefab/Effects/ForceFieldEffect", () => new GameObject("ForceFieldEffect", typeof(ForceField)));
		// These two pass the method groups themselves as factories.
		Host.Prefab("Prefab/HangarTank", HangarTank);
		Host.Prefab("Prefab/Tank", Tank);
	}

	static GameObject Model(string name, Transform parent)
	{
		// A MeshRenderer at zero offset, which sits at the root when parent is null.
		var model = Build.Object<MeshRenderer>(name, parent, Vector3.zero);
		model.sharedMaterial = TankBody;
		return model.gameObject;
	}

	static GameObject Weapon(string name, Weapon.WeaponType type, float length)
	{
		// The WeaponObject goes on the model itself, and its FirePoint child sits length units
		// ahead.
		var weapon = Model(name, null).AddComponent<WeaponObject>();
		weapon.WeaponType = type;
		weapon.FirePoint = Build.Object("FirePoint", weapon.transform, new Vector3(0f, 0f, length)).transform;
		return weapon.gameObject;
	}

	/// <summary>
	/// The mounts that TankSkinController puts the card models on.
	/// </summary>
	static TankSkinController Skin(GameObject tank, Transform mainGun, Transform machinegun, Transform head)
	{
		var skin = tank.AddComponent<TankSkinController>();
		// The body model is a child of the tank and also gets the MeshFilter stored as TankBody.
		skin.TankObject = Model("Body", tank.transform);
		skin.TankBody = skin.TankObject.AddComponent<MeshFilter>();
		skin.TankBodyMaterial = TankBody;
		skin.DefaultTexture = new Texture { name = "tank_default" };
		skin.MaingunPoint = Build.Object("MaingunPoint", mainGun, Vector3.zero).transform;
		skin.MachinegunPoint = Build.Object("MachinegunPoint", machinegun, Vector3.zero).transform;
		// ActionPoint sits 0.6 up and 0.5 back on the head, and BonusPoint sits 1.2 above the
		// tank's origin.
		skin.ActionPoint = Build.Object("ActionPoint", head, new Vector3(0f, 0.6f, -0.5f)).transform;
		skin.BonusPoint = Build.Object("BonusPoint", tank.transform, new Vector3(0f, 1.2f, 0f)).transform;
		return skin;
	}

	static GameObject HangarTank()
	{
		var tank = new GameObject("HangarTank");
		// The hangar tank passes its head for all three mounts: main gun, machine gun and action.
		var head = Build.Object("Head", tank.transform, new Vector3(0f, 1.8f, 0f)).transform;
		Skin(tank, head, head, head);
		return tank;
	}

	/// <summary>
	/// The battle tank, as its prefab holds it. Faction, player params and the bot driver are set by the
	/// scene or the game.
	/// </summary>
	static GameObject Tank()
	{
		var tank = new GameObject("Tank");
		// The root object and its hull collider both go on layer 8.
		tank.layer = 8;
		var body = tank.AddComponent<Rigidbody>();
		body.mass = 20000f;
		body.drag = 0.6f;
		var controller = tank.AddComponent<TankController>();
		var physics = tank.AddComponent<TankPhysics>();
		tank.AddComponent<WeaponController>();
		var sound = tank.AddComponent<TankSoundManager>();

		// The hull spans y 0.7 to 1.7 and z -2.5 to 2.5, so FrontRaycast at z 2.6 sits just past
		// its front face.
		Build.Box("Hull", tank.transform, new Vector3(0f, 1.2f, 0f), new Vector3(3f, 1f, 5f), 8, false);
		physics.Rigidbody = body;
		physics.RotatePoint = tank.transform;
		physics.Head = Build.Object("Head", tank.transform, new Vector3(0f, 1.8f, 0f)).transform;
		physics.MainGunRotate = Build.Object("MainGunRotate", physics.Head, new Vector3(0f, 0.2f, 0.8f)).transform;
		physics.MachineGunRotate = Build.Object("MachineGunRotate", physics.Head, new Vector3(0.6f, 0.4f, 0.3f)).transform;
		Model("Turret", physics.Head);
		var skin = Skin(tank, physics.MainGunRotate, physics.MachineGunRotate, physics.Head);
		// Only the battle tank's skin sets inGame.
		skin.inGame = true;

		var wheels = Build.Object("Wheels", tank.transform, Vector3.zero).transform;
		// The two tracks fill these six slots: the left takes 0 to 2 and the right takes 3 to 5.
		physics.Wheels = new WheelCollider[6];
		physics.LeftTrack = Track("LeftTrack", tank.transform, wheels, physics.Wheels, 0, -1.2f);
		physics.RightTrack = Track("RightTrack", tank.transform, wheels, physics.Wheels, 3, 1.2f);

		controller.CameraRotatePoint = Build.Object("CameraRotatePoint", tank.transform, new Vector3(0f, 2.5f, 0f)).transform;
		// The camera position is 2 up and 9 back from its rotate point, which is 2.5 above the
		// origin. Unrotated, that puts it at (0, 4.5, -9) in tank space.
		controller.CameraPosition = Build.Object("CameraPosition", controller.CameraRotatePoint, new Vector3(0f, 2f, -9f)).transform;
		controller.TargettingTransform = Build.Object("TargettingTransform", tank.transform, new Vector3(0f, 2f, 0f)).transform;
		controller.FrontRaycast = Build.Object("FrontRaycast", tank.transform, new Vector3(0f, 1f, 2.6f)).transform;
		controller.Smoke = Build.Object<ParticleSystem>("Smoke", tank.transform, new Vector3(0f, 2f, 0f));
		controller.Fire = Build.Object<ParticleSystem>("Fire", tank.transform, new Vector3(0f, 2f, 0f));

		physics.MoveDirectionArrow = Arrow("MoveArrow", tank.transform);
		physics.MoveDirectionArrow2 = Arrow("MoveArrow2", tank.transform);
		Build.Object<TankShadowFollower>("Shadow", tank.transform, new Vector3(0f, 0.05f, 0f));

		physics.Sound = sound;
		sound.CurrentSource = Build.Object<AudioSource>("EngineSource", tank.transform, Vector3.zero);
		sound.LastSource = Build.Object<AudioSource>("EngineSource2", tank.transform, Vector3.zero);
		sound.ChangeSource = Build.Object<AudioSource>("ChangeSource", tank.transform, Vector3.zero);
		// The arguments are minimum and maximum volume, then minimum and maximum pitch. The drop
		// and up sounds keep volume at 0.6 and pitch at 1.
		sound.StaySound = Sound(SoundName.EngineStay, 0.3f, 0.5f, 0.8f, 1f);
		sound.RotateSound = Sound(SoundName.EngineRotate, 0.4f, 0.7f, 0.9f, 1.1f);
		sound.MoveSound = Sound(SoundName.EngineMove, 0.5f, 1f, 1f, 1.4f);
		sound.DropSound = Sound(SoundName.EngineDrop, 0.6f, 0.6f, 1f, 1f);
		sound.UpSound = Sound(SoundName.EngineUp, 0.6f, 0.6f, 1f, 1f);
		return tank;
	}

	/// <summary>
	/// One side's three wheels: colliders, spinning meshes that follow the colliders, and track bones.
	/// </summary>
	static TankTrack Track(string name, Transform tank, Transform wheels, WheelCollider[] all, int first, float x)
	{
		// The track object is offset by x. Its wheel colliders and meshes go under the shared
		// Wheels object at that same x, while the bones, under the track, keep x at 0.
		var track = Build.Object<TankTrack>(name, tank, new Vector3(x, 0f, 0f));
		var bones = Build.Object("Bones", track.transform, Vector3.zero).transform;
		track.WheelsCollider = new WheelCollider[3];
		track.WheelsPoint = new Transform[3];
		track.WheelsMesh = new Transform[3];
		// An empty array rather than null.
		track.AdditionalWheelsRotate = new Transform[0];
		for (int i = 0; i < 3; i++)
		{
			// Wheels sit 1.6 apart along z, so i = 0, 1, 2 gives -1.6, 0 and 1.6, each at height
			// 0.5 with radius 0.4.
			var position = new Vector3(x, 0.5f, 1.6f * (i - 1));
			var collider = Build.Object<WheelCollider>(name + "Wheel" + i, wheels, position);
			collider.radius = 0.4f;
			// Each collider is stored twice: in this track's list and at first + i in the
			// tank-wide array.
			all[first + i] = track.WheelsCollider[i] = collider;
			// The mesh shares the collider's position and is linked to it through
			// WheelColliderRotate.
			var mesh = Build.Object<WheelColliderRotate>(name + "WheelMesh" + i, wheels, position);
			mesh.WheelCollider = collider;
			track.WheelsMesh[i] = mesh.transform;
			track.WheelsPoint[i] = Build.Object(name + "Bone" + i, bones, new Vector3(0f, 0.1f, 1.6f * (i - 1))).transform;
		}
		track.GsncRenderer = Build.Object<SkinnedMeshRenderer>(name + "Mesh", track.transform, Vector3.zero);
		track.GsncRenderer.sharedMaterial = TrackMaterial;
		return track;
	}

	static Dordevel.BoneArrow Arrow(string name, Transform tank)
	{
		var arrow = Build.Object<Dordevel.BoneArrow>(name, tank, Vector3.zero);
		// The arrow's Tip is 2 units ahead of its base.
		arrow.Tip = Build.Object("Tip", arrow.transform, new Vector3(0f, 0f, 2f)).transform;
		return arrow;
	}

	static TankSoundManager.SoundParams Sound(SoundName name, float minVolume, float maxVolume, float minPitch, float maxPitch)
	{
		var sound = new TankSoundManager.SoundParams();
		sound.Name = name;
		sound.MinVolume = minVolume;
		sound.MaxVolume = maxVolume;
		sound.MinPitch = minPitch;
		sound.MaxPitch = maxPitch;
		return sound;
	}

	/// <summary>
	/// The game-over window: head, message and button message texts, two buttons with their texts.
	/// </summary>
	public static GameObject GameOverWindow(Transform parent)
	{
		var window = Build.Ui<GameOverWindow>("GameOverWindow", parent);
		window.HeadText = Build.Text("GameOverHead", window.transform);
		window.MessageText = Build.Text("GameOverMessage", window.transform);
		window.ButtonMessageText = Build.Text("GameOverButtonMessage", window.transform);
		// The two buttons sit 150 either side of centre and 100 below, each with its text as a
		// child. The window is returned as a GameObject for both the registry and the battle
		// scene.
		window.RightButton = Build.Button("GameOverRight", window.transform, null);
		window.RightButton.transform.localPosition = new Vector3(150f, -100f, 0f);
		window.RightButtonText = Build.Text("GameOverRightText", window.RightButton.transform);
		window.LeftButton = Build.Button("GameOverLeft", window.transform, null);
		window.LeftButton.transform.localPosition = new Vector3(-150f, -100f, 0f);
		window.LeftButtonText = Build.Text("GameOverLeftText", window.LeftButton.transform);
		return window.gameObject;
	}
}

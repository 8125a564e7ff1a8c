/*
 * Builds each scene's object graph in code. build picks the menu or the shared level path. level
 * creates, in a fixed order, the managers, camera, weather, track, both hero prefabs and the UI,
 * all wired into one levelManager. That order matters: runner creates the three-slot mesh arrays
 * that flipHero fills at slots 1 and 2, and tutorialCanvas reads buttons, joysticks and the fade
 * image that canvas made. The bone tables drive skeleton, which flipHero calls twice: once for the
 * posed armature and once for the ragdoll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using pkflightdll;

/// <summary>
/// Builds each scene's objects and prefabs in code, wired as the editor's scenes would be; art is
/// blank named placeholders. Scenes: menu, level, tutorial.
/// </summary>
public static class scenes {

	/// <summary>Level: ground top at y 0, the runner starts at the origin facing +z (the camera's
	/// front). The obstacle's jump point is 7 to 9 m ahead (+z), the floor flip point 10 m right
	/// (+x), the horizontal bar's flip point 10 m left (-x).</summary>
	public static readonly Vector3 levelOrigin = Vector3.zero;
	/// <summary>Tutorial: placed where tutorialManager moves the camera to; the track runs along +x.</summary>
	public static readonly Vector3 tutorialOrigin = new Vector3 (-226.6f, -41.55f, -10.29f);

	// The flip hero's bones: name, parent index, place in an upright hero whose root is 2.35 m
	// above its feet, facing +x with its left side to +z.
	static readonly string[] boneNames = { "armature", "pelvis", "thigh.L", "shin.L", "thigh.R", "foot.L", "shin.R", "foot.R", "spine", "chest", "shoulder.L", "shoulder.R", "upperArm.L", "forearm.L", "finger.L", "upperArm.R", "forearm.R", "finger.R", "neck", "toe.L", "head", "toe.R", "heel.L" };
	/// <summary>
	/// Each entry is the index in boneNames of that bone's parent, with -1 for the root. Every
	/// parent index is below its child's, so skeleton can create the bones in order. For example,
	/// toe.L (19) hangs under foot.L (5), which hangs under shin.L (3), thigh.L (2) and pelvis (1).
	/// </summary>
	static readonly int[] boneParents = { -1, 0, 1, 2, 1, 3, 4, 6, 1, 8, 9, 9, 10, 12, 13, 11, 15, 16, 9, 5, 18, 7, 5 };
	/// <summary>
	/// One x, y, z row per bone, matched to boneNames by index and set as world positions while the
	/// hero stands at the origin. This puts the foot rows at y -2.3, near the hero root's 2.35 m
	/// height.
	/// </summary>
	static readonly float[,] bonePlaces = {
		{ 0, -1.1f, 0 }, { 0, -1.1f, 0 }, { 0, -1.2f, 0.12f }, { 0, -1.75f, 0.12f }, { 0, -1.2f, -0.12f }, { 0.05f, -2.3f, 0.12f },
		{ 0, -1.75f, -0.12f }, { 0.05f, -2.3f, -0.12f }, { 0, -0.85f, 0 }, { 0, -0.6f, 0 }, { 0, -0.45f, 0.2f }, { 0, -0.45f, -0.2f },
		{ 0, -0.6f, 0.25f }, { 0, -0.9f, 0.25f }, { 0, -1.3f, 0.25f }, { 0, -0.6f, -0.25f }, { 0, -0.9f, -0.25f }, { 0, -1.3f, -0.25f },
		{ 0, -0.35f, 0 }, { 0.15f, -2.3f, 0.12f }, { 0, -0.2f, 0 }, { 0.15f, -2.3f, -0.12f }, { -0.05f, -2.3f, 0.12f } };
	// The ragdoll's parts with a body; the pelvis first.
	static readonly int[] ragdollBodies = { 1, 2, 3, 4, 6, 9, 12, 13, 15, 16, 20 };

	/// <summary>
	/// Level and tutorial share one builder that differs only by origin and track. Any other name
	/// throws before any object is made.
	/// </summary>
	public static void build (string name) {

		switch (name) {
		case "menu":
			managers ();
			new GameObject ("gcSender", typeof (gcSender));
			new GameObject ("menuCanvas", typeof (RectTransform), typeof (menuManager));
			break;
		case "level":
		case "tutorial":
			level (name == "tutorial");
			break;
		default:
			throw new ArgumentException ("no scene " + name);
		}

	}

	static void managers () {

		globalManager global = new GameObject ("globalManager").AddComponent<globalManager> ();
		// Four levels, level1 to level4, priced 0, 500, 1000 and 1500, with only the first
		// unlocked.
		global.gameLevelDefault = Enumerable.Range (0, 4).Select (i => new level { name = "level" + (i + 1), image = new Sprite ("level" + (i + 1)), lockedImage = new Sprite ("locked"), unlocked = i == 0, price = i * 500 }).ToArray ();
		global.topClothesDefault = clothes ("top", clothType.NONE, clothType.big, clothType.NONE);
		global.bottomClothesDefault = clothes ("bottom", clothType.NONE, clothType.big);
		global.footClothesDefault = clothes ("foot", clothType.NONE, clothType.NONE, clothType.NONE, clothType.NONE, clothType.NONE, clothType.NONE);
		GameObject sound = new GameObject ("audioEffects", typeof (AudioSource));
		// audioEffects.effectOn plays by index into clips, so this order is the numbering: 0 is
		// button, 4 landing and 7 finish.
		sound.AddComponent<audioEffects> ().clips = new [] { "button", "effect1", "effect2", "effect3", "landing", "tap", "fall", "finish" }.Select (n => new AudioClip (n)).ToArray ();
		new GameObject ("deviceOptimizer", typeof (deviceOptimizer));

	}

	static cloth[] clothes (string kind, params clothType[] types) {

		// Item i gets names ending in i and a price of i × 100, and only item 0 is purchased. For
		// example, clothes("bottom", NONE, big) gives bottomMesh0 at price 0, owned, and
		// bottomMesh1 at price 100.
		return types.Select ((t, i) => new cloth { type = t, mesh = new Mesh (kind + "Mesh" + i), material = new Material (kind + "Material" + i), image = new Sprite (kind + i), price = i * 100, purchased = i == 0 }).ToArray ();

	}

	static void level (bool tutorial) {

		Vector3 o = tutorial ? tutorialOrigin : levelOrigin;
		RenderSettings.fog = true;
		managers ();
		new GameObject ("levelSettings").AddComponent<levelSettings> ().normalMode = new normalModeSettings ();
		frameCaptureManager capture = new GameObject ("frameCaptureManager").AddComponent<frameCaptureManager> ();
		capture.captureFrames = new List<captureFrame> ();
		capture.interval = new List<float> ();

		// The MainCamera tag makes this the camera whose yaw heroMoveController reads through
		// Camera.main; _rotX 20 starts it pitched 20° down.
		GameObject camera = new GameObject ("Main Camera", typeof (Camera), typeof (Blur));
		camera.tag = "MainCamera";
		cameraController view = camera.AddComponent<cameraController> ();
		view._rotX = 20f;

		weatherMng weather = new GameObject ("weather").AddComponent<weatherMng> ();
		weather.directionLight = new GameObject ("Directional Light").AddComponent<Light> ();
		weather.water = add ("water", null, o + new Vector3 (0, -0.2f, 60)).AddComponent<MeshRenderer> ();
		// The four weather arrays line up by index: entry 0 holds skyClear, waterClear and their
		// light and fog colours, entry 1 the grey set and entry 2 the evening set.
		weather.skyboxes = new [] { new Material ("skyClear"), new Material ("skyCloudy"), new Material ("skyEvening") };
		weather.lightColor = new [] { new Color (1, 0.96f, 0.9f), new Color (0.7f, 0.72f, 0.75f), new Color (1, 0.6f, 0.4f) };
		weather.fogColor = new [] { new Color (0.7f, 0.8f, 0.9f), new Color (0.6f, 0.6f, 0.62f), new Color (0.8f, 0.5f, 0.4f) };
		weather.waterMaterials = new [] { new Material ("waterClear"), new Material ("waterGrey"), new Material ("waterEvening") };

		// Centred 0.5 m down with a height of 1, so its top lies at the origin's height.
		box ("ground", null, o + new Vector3 (0, -0.5f, 0), new Vector3 (200, 1, 200));
		if (!tutorial) {
			// The trigger's offset is local to the obstacle. The obstacle spans z 9 to 11 and y 0
			// to 1.5, and its trigger at local (0, -0.35, -2) covers z 7 to 9 and y 0 to 0.8, just
			// in front of it.
			jumpPoint (box ("obstacle", null, o + new Vector3 (0, 0.75f, 10), new Vector3 (4, 1.5f, 2)), new Vector3 (0, -0.35f, -2), new Vector3 (4, 0.8f, 2));
			point ("flipPoint", null, o + new Vector3 (10, 2.35f, 0), 0f);
			// The bar's point is a child of the bar but placed at the bar's own world position, so
			// its trigger reaches from y 4.5 down to the ground.
			point ("barPoint", box ("horizontalBar", null, o + new Vector3 (-10, 4.5f, 0), new Vector3 (0.1f, 0.1f, 3)).transform, o + new Vector3 (-10, 4.5f, 0), 0f);
		} else {
			// Obstacles stand at x 6, 14 and 22 with their tops 1 m up. Each trigger is centred 2
			// m before its obstacle, covering x 3 to 5, 11 to 13 and 19 to 21.
			for (int i = 0; i < 3; i++)
				jumpPoint (box ("obstacle" + (i + 1), null, o + new Vector3 (6 + 8 * i, 0.5f, 0), new Vector3 (2, 1, 4)), new Vector3 (-2, -0.1f, 0), new Vector3 (2, 0.8f, 4));
			// The last jump point is the run-up to the flip point, which stands inside it.
			jumpPoint (box ("obstacle4", null, o + new Vector3 (46, 0.5f, 0), new Vector3 (2, 1, 4)), new Vector3 (-9.5f, -0.1f, 0), new Vector3 (17, 0.8f, 4));
			// obstacle4's trigger, centred at x 46 - 9.5 = 36.5 with a length of 17, covers x 28
			// to 45, so this point at x 30 lies 2 m into it.
			point ("flipPoint", null, o + new Vector3 (30, 2.35f, 0), 0f);
		}

		levelManager manager = new GameObject ("levelManager").AddComponent<levelManager> ();
		// Raising the root 2.4 m puts the runner's feet, 2.35 m below the root, 0.05 m above the
		// ground top.
		manager.startInstancePoint = o + new Vector3 (0, 2.4f, 0);
		// The tutorial's timer limit is ten times the level's.
		manager.maxTimer = tutorial ? 600000f : 60000f;
		manager.levelWaters = new [] { weather.water.gameObject };
		manager.bodyMeshes = new [] { "bodyNoneBig", "bodyBigBig", "bodyBigNone", "bodyNoneNone" }.Select (n => new Mesh (n)).ToArray ();
		manager.moveHero = runner (manager);
		manager.flipHero = flipHero (manager, o.y);
		canvas (manager, tutorial);
		if (tutorial) tutorialCanvas (manager, view);

	}

	static GameObject add (string name, Transform parent, Vector3 position) {

		GameObject o = new GameObject (name);
		// SetParent with false keeps local values, so position is local to the parent, or a world
		// position when parent is null.
		o.transform.SetParent (parent, false);
		o.transform.localPosition = position;
		return o;

	}

	static GameObject box (string name, Transform parent, Vector3 position, Vector3 size) {

		GameObject o = add (name, parent, position);
		// The collider's centre stays at the object, so position is the box's centre and size its
		// full extent.
		o.AddComponent<BoxCollider> ().size = size;
		return o;

	}

	static void jumpPoint (GameObject obstacle, Vector3 position, Vector3 size) {

		// The trigger must be a direct child of its obstacle, because heroMoveController takes the
		// obstacle to climb from the Collider on the trigger's parent.
		GameObject trigger = box ("jumpPoint", obstacle.transform, position, size);
		trigger.tag = "jumpPoint";
		trigger.GetComponent<BoxCollider> ().isTrigger = true;

	}

	/// <summary>A flip point: a trigger reaching from the ground to 2.35 m above the point, which is
	/// where the flip hero's root goes; yaw 0 flips toward +x. Under a bar it hangs below the bar.</summary>
	static void point (string tag, Transform bar, Vector3 position, float yaw) {

		GameObject trigger = add (tag, bar, Vector3.zero);
		// Set after parenting as a world position, so a bar's point keeps the given place rather
		// than taking it as an offset from the bar.
		trigger.transform.position = position;
		// heroMoveController rounds yaw / 90, takes it modulo 4 and picks from right, back, left,
		// forward, so 180 flips left and 270 forward.
		trigger.transform.eulerAngles = new Vector3 (0, yaw, 0);
		// The tag is the name passed in, flipPoint or barPoint, which are the two tags
		// heroMoveController treats as flip points.
		trigger.tag = tag;
		BoxCollider area = trigger.AddComponent<BoxCollider> ();
		area.isTrigger = true;
		// Worked numbers: a free point at y 2.35 spans 0 to 4.7, and a bar point at y 4.5 is
		// centred 2.25 lower and spans 0 to 4.5.
		area.size = new Vector3 (2, bar == null ? 4.7f : 4.5f, 2);
		area.center = new Vector3 (0, bar == null ? 0 : -2.25f, 0);

	}

	static SkinnedMeshRenderer[] meshes (Transform parent, params string[] order) {

		// Makes one child per name in the given order, which sets both the returned array's order
		// and the children's order.
		return order.Select (n => {
			SkinnedMeshRenderer r = add (n, parent, Vector3.zero).AddComponent<SkinnedMeshRenderer> ();
			r.sharedMesh = new Mesh (n + "Mesh");
			r.material = new Material (n + "Material");
			return r;
		}).ToArray ();

	}

	/// <summary>The runner prefab: its root stands 2.35 m above its feet.</summary>
	static GameObject runner (levelManager manager) {

		GameObject hero = new GameObject ("moveHero", typeof (Animator));
		hero.SetActive (false);
		Rigidbody body = hero.AddComponent<Rigidbody> ();
		// Physics may not turn the runner; heroMoveController sets its yaw itself on each physics
		// step.
		body.constraints = RigidbodyConstraints.FreezeRotation;
		CapsuleCollider capsule = hero.AddComponent<CapsuleCollider> ();
		// The capsule spans from 2.35 m below the root to 0.05 m above it: a centre of -1.15 plus
		// or minus half of 2.4.
		capsule.center = new Vector3 (0, -1.15f, 0);
		capsule.radius = 0.4f;
		capsule.height = 2.4f;
		hero.AddComponent<heroMoveController> ();
		SkinnedMeshRenderer[] r = meshes (hero.transform, "body", "top", "bottom", "foot");
		// Each mesh array has three slots: 0 for the runner, 1 for the flip hero and 2 for its
		// ragdoll, with flipHero filling the last two.
		manager.bodys = new [] { r [0], null, null };
		manager.tops = new [] { r [1], null, null };
		manager.bottoms = new [] { r [2], null, null };
		manager.foots = new [] { r [3], null, null };
		return hero;

	}

	static Transform[] skeleton (Transform root, Action<int, GameObject> part) {

		Transform[] bones = new Transform[boneNames.Length];
		for (int i = 0; i < bones.Length; i++) {
			// Bone 0 is the given root itself. Every other bone is created under the bone at its
			// parent index, which already exists because parents come first.
			bones [i] = i == 0 ? root : add (boneNames [i], bones [boneParents [i]], Vector3.zero).transform;
			bones [i].position = new Vector3 (bonePlaces [i, 0], bonePlaces [i, 1], bonePlaces [i, 2]);
			// Only the pelvis is turned 180° about z. Every later bone's world position and
			// rotation are set after that turn, so it does not carry into the pelvis's children.
			bones [i].rotation = i == 1 ? Quaternion.Euler (0, 0, 180) : Quaternion.identity;
			// The callback runs with the bone's index after the bone is placed, for the root as
			// well.
			part (i, bones [i].gameObject);
		}
		return bones;

	}

	/// <summary>The flip hero prefab: children 0 ragdoll (inactive), 1 body, 2 foot, 3 bottom,
	/// 4 armature, 5 top; the pelvis carries the body, its colliders and fallCollision.</summary>
	static GameObject flipHero (levelManager manager, float groundY) {

		GameObject hero = new GameObject ("flipHero", typeof (Animator));
		hero.SetActive (false);
		hero.GetComponent<Animator> ().addClip ("onHand", 1f, "finalAnimationEnded");
		flipController flip = hero.AddComponent<flipController> ();
		GameObject ragdoll = add ("ragdoll", hero.transform, Vector3.zero);
		ragdoll.SetActive (false);
		SkinnedMeshRenderer[] r = meshes (hero.transform, "body", "foot", "bottom");
		GameObject armature = add ("armature", hero.transform, Vector3.zero);
		// top is made after the armature so that it becomes child 5.
		SkinnedMeshRenderer top = meshes (hero.transform, "top") [0];
		manager.bodys [1] = r [0];
		manager.foots [1] = r [1];
		manager.bottoms [1] = r [2];
		manager.tops [1] = top;

		flip.transformPart = skeleton (armature.transform, (i, bone) => {
			// Colliders go on pelvis 1, feet 5 and 7, fingers 14 and 17, and head 20. Each of
			// these bones descends from the pelvis, for example head 20, neck 18, chest 9, spine
			// 8, pelvis 1, so all six colliders lie under the pelvis's Rigidbody.
			if (i == 1 || i == 5 || i == 7 || i == 14 || i == 17 || i == 20)
				bone.AddComponent<BoxCollider> ().size = i == 1 ? new Vector3 (0.35f, 0.3f, 0.3f) : i == 20 ? new Vector3 (0.25f, 0.3f, 0.25f) : i == 14 || i == 17 ? new Vector3 (0.08f, 0.15f, 0.08f) : new Vector3 (0.3f, 0.1f, 0.12f);
			if (i == 20) {
				add ("face", bone.transform, Vector3.zero);
				add ("hair", bone.transform, new Vector3 (0, 0.1f, 0)).AddComponent<MeshRenderer> ().material = new Material ("hair");
			}
		});
		flip.rigidbodyTaz = flip.transformPart [1].gameObject.AddComponent<Rigidbody> ();
		flip.rigidbodyTaz.mass = 7.5f;
		flip.rigidbodyTaz.inertiaTensor = new Vector3 (8, 8, 8);
		// While kinematic, this body is not moved by physics.
		flip.rigidbodyTaz.isKinematic = true;
		flip.transformPart [1].gameObject.AddComponent<fallCollision> ();

		List<Rigidbody> bodies = new List<Rigidbody> ();
		flip.transformPartRagdoll = skeleton (ragdoll.transform, (i, bone) => {
			// Only the eleven bones in ragdollBodies get a kinematic body and a 0.2 × 0.3 × 0.2
			// box; the rest stay plain transforms.
			if (!ragdollBodies.Contains (i)) return;
			Rigidbody body = bone.AddComponent<Rigidbody> ();
			body.isKinematic = true;
			bone.AddComponent<BoxCollider> ().size = new Vector3 (0.2f, 0.3f, 0.2f);
			bodies.Add (body);
		});
		// Bodies are collected in bone-index order, and since ragdollBodies is ascending, the
		// pelvis comes first.
		flip.rigidbodyPartRagdoll = bodies.ToArray ();
		SkinnedMeshRenderer[] fallen = meshes (ragdoll.transform, "body", "top", "bottom", "foot");
		manager.bodys [2] = fallen [0];
		manager.tops [2] = fallen [1];
		manager.bottoms [2] = fallen [2];
		manager.foots [2] = fallen [3];

		flip.heroAnimator = hero.GetComponent<Animator> ();
		flip.tazHero = flip.transformPart [1];
		// These are fixed indices into transformPart: 20 is head, 17 finger.R and 7 foot.R.
		flip.headHero = flip.transformPart [20];
		flip.rightPalecHero = flip.rightFingerTransform = flip.transformPart [17];
		flip.rightStopaHero = flip.transformPart [7];
		// The ground top lies at the origin's height, so the origin's y is the ground height.
		flip.targetOnGandY = groundY;
		return hero;

	}

	static Sprite[] sprites (params string[] names) {

		return names.Select (n => new Sprite (n)).ToArray ();

	}

	/// <summary>A UI object at (x, y) on a 1920×1080 canvas, with an Image unless image is false.</summary>
	static GameObject ui (string name, Transform parent, float x = 0, float y = 0, float size = 100, bool image = true) {

		GameObject o = new GameObject (name, typeof (RectTransform));
		o.transform.SetParent (parent, false);
		// Set after parenting as a world position, so x and y are canvas coordinates at any depth;
		// the size is square.
		o.transform.position = new Vector3 (x, y, 0);
		((RectTransform)o.transform).sizeDelta = new Vector2 (size, size);
		if (image) o.AddComponent<Image> ();
		return o;

	}

	static Text text (string name, Transform parent, string value = "") {

		Text t = ui (name, parent, 0, 0, 100, false).AddComponent<Text> ();
		t.text = value;
		return t;

	}

	static T button<T> (string name, Transform parent, float x, float y, UnityAction down, UnityAction up = null) where T : buttonpro {

		GameObject o = ui (name, parent, x, y, 160);
		T b = o.AddComponent<T> ();
		// The button's own Image is its target, shown in 0.6 grey while pressed.
		b.targetImages = new [] { new targetGraphicsStruct { targetGraphic = o.GetComponent<Image> (), pressColor = new Color (0.6f, 0.6f, 0.6f) } };
		b.touchDown = new UnityEvent ();
		b.touchUp = new UnityEvent ();
		// Listeners are added only when given; most buttons here pass null for down and act on
		// touchUp.
		if (down != null) b.touchDown.AddListener (down);
		if (up != null) b.touchUp.AddListener (up);
		return b;

	}

	/// <summary>A button whose icon, a child Image, is returned.</summary>
	static Image optionButton (string name, Transform parent, float x, float y, UnityAction call, Sprite icon) {

		GameObject o = button<buttonpro> (name, parent, x, y, call).gameObject;
		o.SetActive (false);
		// The icon is a 120-wide child at the button's place, named by replacing But with Icon, so
		// sideBut gives sideIcon.
		Image i = ui (name.Replace ("But", "Icon"), o.transform, x, y, 120).GetComponent<Image> ();
		i.sprite = icon;
		return i;

	}

	static GameObject panel (string name, Transform parent, bool active = true, params string[] texts) {

		GameObject o = ui (name, parent, 0, 0, 100, false);
		// One Text child per name, in order, so flipInfoNotificationPanel's children 0 to 2 are
		// flipTitle, flipHeight and flipScore.
		foreach (string t in texts) text (t, o.transform);
		// The active state is set only after the texts are added.
		o.SetActive (active);
		return o;

	}

	static void canvas (levelManager manager, bool tutorial) {

		// The canvas and the game page are centred at (960, 540) to cover the 1920×1080 reference
		// resolution.
		GameObject canvas = ui ("levelCanvas", null, 960, 540, 1920, false);
		manager.levelCanvasScaler = canvas.AddComponent<CanvasScaler> ();
		manager.levelCanvasScaler.referenceResolution = new Vector2 (1920f, 1080f);
		Transform page = ui ("gamePage", canvas.transform, 960, 540, 1920, false).transform;
		manager.gamePage = page.gameObject;

		// The timer and score panels start hidden in the tutorial.
		manager.timerText = text ("timerText", panel ("timerPanel", page, !tutorial).transform);
		manager.textScore = text ("scoreText", panel ("scorePanel", page, !tutorial).transform, "0");
		manager.scoreRewardPanel = panel ("scoreRewardPanel", page, true, "scoreRewardText");
		manager.comboNotificationPanel = panel ("comboPanel", page, false, "comboText", "comboBonusText", "comboIcon");
		manager.notificFlipPanel = panel ("flipInfoPanel", page, false, "flipTitle", "flipHeight", "flipScore").AddComponent<flipInfoNotificationPanel> ();

		manager.letJumpPanel = panel ("letJumpPanel", page, false);
		manager.gameButtonSmallJump = button<gameButton> ("jumpBut", manager.letJumpPanel.transform, 1500, 500, null, manager.jumpOnCollider);
		// The gameButton and the plain buttonpro share one place and one action; the plain one
		// starts hidden. The flip pair below repeats this at y 700.
		manager.jumpButStandard = button<buttonpro> ("jumpButStandard", manager.letJumpPanel.transform, 1500, 500, null, manager.jumpOnCollider).gameObject;
		manager.jumpButStandard.SetActive (false);
		manager.letFlipPanel = panel ("letFlipPanel", page, false);
		manager.gameButtonSetFlip = button<gameButton> ("setFlipBut", manager.letFlipPanel.transform, 1500, 700, null, manager.setFlipButton);
		manager.flipButStandard = button<buttonpro> ("flipButStandard", manager.letFlipPanel.transform, 1500, 700, null, manager.setFlipButton).gameObject;
		manager.flipButStandard.SetActive (false);

		manager.spriteSideJump = sprites ("side180", "side0", "barMoon", "bar");
		manager.spriteSideFlip = sprites ("forward", "back");
		manager.spriteFlip = sprites ("none", "basicGroup", "blansh", "open", "pike", "twist");
		manager.bigButtonImages = sprites ("run", "flipForward", "flipBack", "basicGroup", "blansh", "open", "pike", "twist", "out");
		// Slots 0 and 1 hold the two gameButtons' own Images, and slots 2 to 5 hold the option
		// icons, not the option buttons' Images. The icons start on side180, forward, basicGroup
		// and none.
		manager.gamebuttonObjects = new [] {
			manager.gameButtonSmallJump.GetComponent<Image> (),
			manager.gameButtonSetFlip.GetComponent<Image> (),
			optionButton ("sideBut", page, 1200, 900, manager.swapSideFlip, manager.spriteSideJump [0]),
			optionButton ("rotateBut", page, 1400, 900, manager.swapRotateFlip, manager.spriteSideFlip [0]),
			optionButton ("firstTrickBut", page, 1600, 900, manager.swapFirstTrick, manager.spriteFlip [1]),
			optionButton ("twoTrickBut", page, 1800, 900, manager.swapTwoTrick, manager.spriteFlip [0]) };

		// The runner runs only while this button is held: setRunState(true) on touchDown and
		// setRunState(false) on touchUp.
		manager.gameButtonBig = button<gameButton> ("bigBut", page, 1650, 250, () => manager.setRunState (true), () => manager.setRunState (false));
		manager.bigButtonImage = ui ("bigButIcon", manager.gameButtonBig.transform, 1650, 250, 140).GetComponent<Image> ();
		manager.bigButtonImage.sprite = manager.bigButtonImages [0];

		manager.levelJoustickMove = ui ("joystickMove", page, 300, 300, 400).AddComponent<joustick> ();
		manager.levelJoustick = ui ("joystickCamera", page, 1300, 300, 400).AddComponent<joustick> ();
		// joystickStandard shares joystickMove's place.
		manager.levelJoustickStandard = ui ("joystickStandard", page, 300, 300, 400).AddComponent<joustick> ();
		manager.pauseBut = button<buttonpro> ("pauseBut", page, 80, 1000, null, manager.pauseOn).gameObject;
		manager.replayBut = button<buttonpro> ("replayBut", page, 240, 1000, null, manager.replayOn).gameObject;

		GameObject end = panel ("endPage", canvas.transform, false);
		endPage result = end.AddComponent<endPage> ();
		result.resultView = panel ("resultView", end.transform, true);
		result.scoreText = text ("endScore", result.resultView.transform);
		result.bestScoreText = text ("endBest", result.resultView.transform);
		result.coinText = text ("endCoins", result.resultView.transform);
		result.newBestMark = panel ("newBest", result.resultView.transform, false, "newBestText");
		// Child 0 of newBest is the newBestText made from its text list.
		result.newBestMark.transform.GetChild (0).GetComponent<Text> ().text = "New best!";
		result.pauseView = panel ("pauseView", end.transform, false);
		button<buttonpro> ("continueBut", result.pauseView.transform, 960, 540, null, manager.pauseOff);
		manager.endPage = end;

		// Created after the game and end pages, so it draws over them, fully opaque black.
		// raycastTarget is off so it never takes a press.
		manager.slowTransitionImage = ui ("slowTransition", canvas.transform, 960, 540, 1920).GetComponent<Image> ();
		manager.slowTransitionImage.color = new Color (0, 0, 0, 1);
		manager.slowTransitionImage.raycastTarget = false;

	}

	static void tutorialCanvas (levelManager manager, cameraController view) {

		// The tutorial manager and the level manager get references to each other.
		tutorialManager tutorial = new GameObject ("tutorialManager").AddComponent<tutorialManager> ();
		manager.tutorialManagerLocal = tutorial;
		tutorial.levelManagerLocal = manager;
		tutorial.pauseButton = manager.pauseBut;
		tutorial.gameButtonSmallJump = manager.gameButtonSmallJump;
		tutorial.gameButtonSetFlip = manager.gameButtonSetFlip;
		tutorial.gameButtonBig = manager.gameButtonBig;
		tutorial.localCameraController = view;
		tutorial.joustickMove = manager.levelJoustickMove.gameObject;
		tutorial.slowTransitionImage = manager.slowTransitionImage;
		// The joystick Images go in the order standard, move, camera.
		tutorial.gamebuttonObjects = new [] { manager.levelJoustickStandard, manager.levelJoustickMove, manager.levelJoustick }.Select (j => j.GetComponent<Image> ()).ToArray ();

		// Added to the canvas after the fade image, so the pages draw above it.
		Transform pages = panel ("tutorialPages", manager.slowTransitionImage.transform.parent, true).transform;
		string[] says = { "Welcome to the training", "Turn the camera with the stick", "Well done", "Hold the big button to run", "Press jump", "Set the flip", "Tap to prepare", "Tap to jump", "Tap for the trick", "Tap to come out", "Training complete. Once more?" };
		// Eleven pages with one text each; only page 0 starts active.
		tutorial.tutorialPages = says.Select ((s, i) => {
			GameObject p = panel ("tutorialPage" + i, pages, i == 0);
			text ("pageText" + i, p.transform, s);
			return p;
		}).ToArray ();
		Transform last = tutorial.tutorialPages [10].transform;
		tutorial.tutorialDesc = text ("tutorialDesc", last, "Your first flip").transform;
		// These two buttons act on touchDown, unlike the level's buttons, because their action is
		// passed as down.
		button<buttonpro> ("retryBut", last, 760, 400, tutorial.againTrainingYes);
		button<buttonpro> ("leaveBut", last, 1160, 400, tutorial.againTrainingNo);

	}

}

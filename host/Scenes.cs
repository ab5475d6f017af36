// The scenes of the start, built in code: there are no scene files here. Each builder makes the objects
// that the start code looks up by name (GameObject.Find, transform.Find), empty but for the game's own
// components that the code gets from them; the public Unity-object fields of those components, which a
// scene would set in the editor, get blank objects of their type (Fill). The tests use these too.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>Name under which the first scene (the splash) is registered.</summary>
	public const string Splash = "Splash";

	/// <summary>Registers a builder for the first scene and for every scene name the code loads.</summary>
	public static void RegisterAll()
	{
		SceneManager.Register(Splash, BuildSplash);
		SceneManager.Register("GeneratedMenu", BuildMenu);
		// Not part of the start: they load, empty.
		SceneManager.Register("Match", null);
		SceneManager.Register(MenuSceneChanger.PackSceneName, null);
		SceneManager.Register(MenuSceneChanger.UpgradeSceneName, null);
		SceneManager.Register(MenuSceneChanger.WayOfArenaSceneName, null);
	}

	/// <summary>The first scene: the publisher logos and the SplashController, which loads "GeneratedMenu".</summary>
	public static void BuildSplash()
	{
		Build("Canvas/GameLevelOne",
			"Canvas/SoccerManager",
			"Canvas/ClashFootball",
			"Canvas/ParticleFlash",
			"SplashController", typeof(SplashController));
	}

	/// <summary>
	/// The menu scene: GameManager signs in and syncs, then draws the menu over the loading screen. Its objects
	/// the code finds by name; of the engine's components only the loading bar's Text and the camera, which
	/// the start uses before and after the sign-in. The menu's own screens (MainScreen, shop, squad, ...) are
	/// not here, so drawing the menu stops at the first of them.
	/// </summary>
	public static void BuildMenu()
	{
		Build("InitScreen/LoadingBar/LoadingBarInner",
			"InitScreen/LoadingBar/LoadingBarText", typeof(Text),
			"SceneManager", typeof(MenuPrefabController),
			"SceneManager/CameraAnchor/MenuCamera", typeof(Camera),
			"PersistantCanvas/PrefabController", typeof(MatchPrefabController),
			"GeneralCanvas/InfoBox", typeof(InfoBox),
			// Not PlayerCardImageController: its Start whitens a 26624 x 26624 atlas pixel by pixel, minutes of work.
			"MenuGlobals", typeof(PlayerAbilityImageController), typeof(ClanImageController), typeof(KitImageController),
				typeof(CountryFlagImageController), typeof(PlayerDropDownController), typeof(PowerCardDropDownController),
				typeof(PowerCardImageController), typeof(ShareController),
			"OverlayCanvas",
			"TouchInput", typeof(MobileInput),
			"GameCanvas/ScreenScroller", typeof(ScreenController),
			"Clan", typeof(Clan),
			"Multiplayer", typeof(PhotonMultiplayer),
			"GameManager", typeof(GameManager), typeof(PackOpening), typeof(UpgradePlayer), typeof(IAPManager), typeof(Tactics),
				typeof(MenuSceneChanger));
		GameObject.Find("SceneManager/CameraAnchor/MenuCamera").tag = "MainCamera";
	}

	/// <summary>The menu is drawn and the loading screen (InitScreen) is hidden.</summary>
	public static bool MenuIsUp()
	{
		GameManager gm = GameManager.Instance();
		return gm != null && gm.initialScreensDrawn && GameObject.Find("InitScreen") == null;
	}

	// ---- building ----

	/// <summary>Blank objects per array field of a Unity-object type.</summary>
	const int ArrayBlanks = 4;

	/// <summary>
	/// Makes the objects named by the path strings ("A/B/C" makes A, its child B and B's child C), each with the
	/// component types that follow its path. As in a loaded scene, the fields of the game's components are set
	/// before any Awake, and every object exists before the components wake.
	/// </summary>
	public static void Build(params object[] items)
	{
		var made = new Dictionary<string, GameObject>();
		var parts = new List<KeyValuePair<GameObject, Type>>();
		GameObject current = null;
		foreach (object item in items) {
			if (item is string path) {
				current = Make(path, made);
			} else {
				parts.Add(new KeyValuePair<GameObject, Type>(current, (Type)item));
			}
		}
		// Inactive while its components are added and filled, so that Awake comes after the fields are set.
		var holders = new List<GameObject>();
		foreach (var part in parts) {
			if (!holders.Contains(part.Key)) {
				holders.Add(part.Key);
				part.Key.SetActive(false);
			}
		}
		foreach (var part in parts) {
			Component c = part.Key.AddComponent(part.Value);
			Fill(c);
		}
		foreach (GameObject go in holders) {
			go.SetActive(true);
		}
	}

	static GameObject Make(string path, Dictionary<string, GameObject> made)
	{
		GameObject parent = null;
		string sofar = "";
		foreach (string name in path.Split('/')) {
			sofar = sofar.Length == 0 ? name : sofar + "/" + name;
			GameObject go;
			if (!made.TryGetValue(sofar, out go)) {
				// Every object gets a RectTransform, as under a canvas; a RectTransform is a Transform as well.
				go = new GameObject(name, typeof(RectTransform));
				if (parent != null) {
					go.transform.SetParent(parent.transform, false);
				}
				made[sofar] = go;
			}
			parent = go;
		}
		return parent;
	}

	/// <summary>
	/// Gives each public field of a Unity-object type (GameObject, Transform, Text, Image, Sprite, ...) that is
	/// still empty a blank object of its type, named after the field; arrays get a few. Fields of the game's own
	/// types are left to the code, which finds or sets them itself.
	/// </summary>
	public static void Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = field.FieldType;
			if (type.IsArray && IsEngineObject(type.GetElementType())) {
				if (field.GetValue(component) == null) {
					Array blanks = Array.CreateInstance(type.GetElementType(), ArrayBlanks);
					for (int i = 0; i < ArrayBlanks; i++) {
						blanks.SetValue(Blank(type.GetElementType(), field.Name + i, component), i);
					}
					field.SetValue(component, blanks);
				}
			} else if (IsEngineObject(type)) {
				if ((Object)field.GetValue(component) == null) {
					field.SetValue(component, Blank(type, field.Name, component));
				}
			}
		}
	}

	static bool IsEngineObject(Type type)
	{
		return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly;
	}

	static Object Blank(Type type, string name, Component owner)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
			if (type.IsAbstract) {
				return null;
			}
			GameObject go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) {
				return go;
			}
			return go.GetComponent(type) ?? go.AddComponent(type);
		}
		ConstructorInfo ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (ctor == null) {
			return null;
		}
		Object blank = (Object)ctor.Invoke(null);
		blank.name = name;
		return blank;
	}
}

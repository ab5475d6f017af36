using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The frame loop's rules that the game's behaviours rely on, through the game's Toast.
public class FrameLoopTests
{
	[Fact]
	public void TopToastHidesItselfAfterFiveSeconds()
	{
		Frames.Reset();
		var panel = new GameObject("TopToast");
		panel.AddComponent<Image>();
		var text = new GameObject("TopToastText");
		text.AddComponent<Text>();
		text.transform.SetParent(panel.transform);
		panel.SetActive(false);
		var toast = panel.AddComponent<Toast>();

		toast.ShowTop("hello");
		Assert.True(panel.activeSelf);
		Assert.Equal("hello", text.GetComponent<Text>().text);
		Frames.Run(4.9f);
		Assert.True(panel.activeSelf);
		Frames.Run(0.2f);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void ToastCopyFadesAndIsDestroyed()
	{
		Frames.Reset();
		var canvas = new GameObject("Canvas");
		var original = new GameObject("Toast");
		original.transform.SetParent(canvas.transform);
		original.AddComponent<Text>();
		var toast = original.AddComponent<Toast>();

		toast.Show("saved");
		Assert.Equal(2, canvas.transform.childCount);
		Text copy = canvas.transform.GetChild(1).GetComponent<Text>();
		Assert.Equal("saved", copy.text);
		// The fade runs to its first yield at once: one frame's worth of alpha.
		Assert.InRange(copy.color.a, 0.01f, 0.05f);
		Frames.Run(1f);
		Assert.True(copy.color.a >= 1f);
		Frames.Run(3f);
		// Destroyed at the end of the frame that faded it out: it now reads as null.
		Assert.True(copy == null);
		Assert.Equal(1, canvas.transform.childCount);
	}

	[Fact]
	public void LoaderStartsTheGameControlOnceAndItOutlivesTheScene()
	{
		Frames.Reset();
		GameControl.instance = null;
		// A prefab is kept out of the scene, under an inactive holder, as an asset is.
		var assets = new GameObject("Assets");
		assets.SetActive(false);
		var prefab = new GameObject("GameControl");
		prefab.transform.SetParent(assets.transform);
		prefab.AddComponent<GameControl>();
		var loader = new GameObject("Loader").AddComponent<Loader>();
		loader.gameControl = prefab;

		// Start has not run before the first frame.
		Assert.Null(GameControl.instance);
		Frames.Step();
		GameControl first = GameControl.instance;
		Assert.NotNull(first);
		Assert.NotSame(prefab, first.gameObject);
		Frames.Step();
		Assert.Same(first, GameControl.instance);

		// Loading another scene destroys the loader; the kept GameControl stays.
		SceneManager.Register("Next", null);
		SceneManager.LoadScene("Next");
		Frames.Step();
		Assert.True(loader == null);
		Assert.False(first == null);
	}
}

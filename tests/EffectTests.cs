/*
 * Builds effect and scenery components on fresh root objects as a scene would, through
 * EngineHost.Build, then advances time with Step and checks transforms, colors, texts, visibility
 * and the calls GFUnityPulugin records. Attach adds any prerequisite component types first and
 * runs the optional wiring callback in the same build, right after the component under test is
 * added. Angle turns two directions into degrees for the movement and facing checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Effect and scenery components that no scene of the player holds, attached as a scene would.</summary>
public class EffectTests : GameTest
{
	/// <summary>A root object with a component of type T, set up by wire before it wakes.</summary>
	static T Attach<T>(System.Action<T> wire = null, params System.Type[] before) where T : Component
	{
		T component = null;
		EngineHost.Build(() => {
			var gameObject = new GameObject(typeof(T).Name);
			// The prerequisite types go on first, so they already exist on the object when T is
			// added.
			foreach (var type in before) gameObject.AddComponent(type);
			component = gameObject.AddComponent<T>();
			if (wire != null) wire(component);
		});
		return component;
	}

	/// <summary>Degrees between two directions.</summary>
	static float Angle(Vector3 a, Vector3 b)
	{
		// The dot product of two unit vectors can land just outside -1..1 through rounding, where
		// Acos gives NaN, so it is clamped; right against forward gives dot 0, Acos pi/2, which is
		// 90 degrees.
		return (float)(System.Math.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1, 1)) * 180 / System.Math.PI);
	}

	[Fact]
	public void TwinklingSpritesAndTextsBlinkEachDurationAndStartAgainWhenShownAgain()
	{
		var sprite = Attach<TwincleSprite>(null, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		var text = Attach<TwincleTextMesh>(twincle => twincle.duration = 0.25f, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		// With a duration of 0.25 the text has flipped once by 0.3 s (alpha 0) and twice by 0.6 s
		// (back to 1); the sprite, at its default duration, still shows 1 at 0.3 s and 0 at 0.6 s.
		Step(0.3f);
		Assert.Equal(new[] { 1f, 0 }, new[] { sprite.color.a, text.color.a });
		Step(0.3f);
		Assert.Equal(new[] { 0f, 1 }, new[] { sprite.color.a, text.color.a });
		sprite.gameObject.SetActive(false);
		Step(1);
		Assert.Equal(0f, sprite.color.a);
		// The sprite stays at 0 while inactive; shown again, its blink starts over from that 0, so
		// after the same 0.6 s it is expected at 1.
		sprite.gameObject.SetActive(true);
		Step(0.6f);
		Assert.Equal(1f, sprite.color.a);
	}

	[Fact]
	public void ASpiritSwaysAndTiltsBackAndForthByItsScaleUntilRemoved()
	{
		var spirit = Attach<AnimateSpirit>(animate => {
			animate.randomDelay = false;
			animate.GetComponent<tk2dSprite>().scale = new Vector3(0.64f, 0.64f, 1);
			animate.transform.localPosition = new Vector3(100, 50, 0);
		}, typeof(tk2dSprite));
		var xs = new List<float>();
		var angles = new List<float>();
		for (int i = 0; i < 60; i++) {
			Step(GamePlayer.Frame);
			xs.Add(spirit.transform.localPosition.x);
			// localEulerAngles.z comes back in 0..360; adding 180, taking it mod 360 and
			// subtracting 180 maps it into -180..180, so 350 becomes 530 % 360 - 180 = -10.
			angles.Add((spirit.transform.localEulerAngles.z + 180) % 360 - 180);
		}
		// Rounded because sampled frames fall near, not exactly on, the peaks: x sways 10 either
		// side of 100 and the tilt reaches 10 degrees each way.
		Assert.Equal(new[] { 90f, 110, 10, -10 }, new[] { xs.Min(), xs.Max(), angles.Max(), angles.Min() }.Select(v => (float)System.Math.Round(v)));
		Assert.Equal(50f, spirit.transform.localPosition.y);

		// The transform is held before Remove, since the component is expected to be gone
		// afterwards; one frame later its position must stay put for a full second.
		var transform = spirit.transform;
		Step(0.4f);
		spirit.Remove();
		Step(GamePlayer.Frame);
		var position = transform.localPosition;
		Step(1);
		Assert.Equal(position, transform.localPosition);
		Assert.Null(transform.GetComponent<AnimateSpirit>());
	}

	[Fact]
	public void LabelsTakeTheirLanguagesTextAndScaleAndA3DTextItsColor()
	{
		var label = Attach<LocalizeTextMesh>(localize => {
			localize.key = "Label.Pause";
			localize.scaleLanguages = new[] { "ja", "en" };
			localize.scales = new[] { 0.5f, 0.8f };
		}, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		var color = new Color(0.2f, 0.4f, 0.6f, 1);
		var text3D = Attach<Color3DTextFont>(font => font.textColor = color, typeof(MeshRenderer));
		// Checked before any Step, so the color is expected to be in place once the build has run.
		Assert.Equal(color, text3D.GetComponent<Renderer>().material.color);
		Step(GamePlayer.Frame);
		Assert.Equal("Pause", label.text);
		// 0.8 is the scale paired with "en" in the two parallel arrays, the same language whose
		// text for the key is "Pause".
		Assert.Equal(new Vector3(0.8f, 0.8f, 1), label.scale);
	}

	[Fact]
	public void ObjectsMoveForwardTurnToTheirTargetAndWalkAPathFacingAhead()
	{
		var mover = Attach<TestMove>();
		var target = new GameObject("target").transform;
		target.position = new Vector3(10, 0, 0);
		var facer = Attach<FaceToTarget>(face => { face.target = target; face.strength = 3; });
		// Attached before the walker, so this path is already enabled, and found by name, when
		// LookToPath is added.
		Attach<iTweenPath>(path => {
			path.pathName = "WalkPath";
			path.nodes = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 50), new Vector3(50, 0, 100) };
		});
		var walker = Attach<LookToPath>();
		Step(1);
		// After one second the mover is about 5 along z, the facer has turned partway toward the
		// target on +x, and the walker is on the first leg, which runs straight along z.
		Assert.Equal(5f, mover.transform.position.z, 1);
		Assert.InRange(Angle(facer.transform.forward, Vector3.right), 1, 89);
		Assert.InRange(walker.transform.position.z, 0.5f, 2);
		Assert.Equal(0f, walker.transform.position.x, 1);
		Assert.True(Angle(walker.transform.forward, Vector3.forward) < 5);
		Step(2);
		Assert.True(Angle(facer.transform.forward, Vector3.right) < 1);
	}

	[Fact]
	public void ABattlePathWalksTheCameraAlongItsWaypointsThenShowsTheMonsterAhead()
	{
		EnterQuest();
		var camera = new GameObject("camera").transform;
		var battle = Attach<BattlePath>(path => {
			path.path = new GameObject("path").transform;
			for (int i = 0; i < 3; i++) {
				var node = new GameObject("node" + i).transform;
				node.parent = path.path;
				node.position = new Vector3(i * 10, 0, i * i * 10);
			}
			path.monster = new GameObject("monster");
			path.time = 2;
		});
		Assert.False(battle.monster.activeSelf);
		battle.StartCoroutine(battle.MoveCameraAlongPath(camera));
		Step(1);
		Assert.InRange(camera.position.x, 5, 15);
		Assert.True(camera.forward.x > 0 && camera.forward.z > 0);
		Step(1.5f);
		// y is zeroed on both sides, so only the horizontal end point, the last node at (20, 40),
		// is compared.
		Assert.Equal(new Vector3(20, 0, 40), new Vector3(camera.position.x, 0, camera.position.z));
		Assert.False(battle.monster.activeSelf);
		Step(1);
		Assert.True(battle.monster.activeSelf);
		Assert.Equal(Vector3.one, battle.monster.transform.localScale);
		Assert.Equal(20, Vector3.Distance(camera.position, battle.monster.transform.position), 0);
	}

	[Fact]
	public void TheAdTestObjectSetsUpThreeIconsAndThePopupAndStopsTheIconsWhenHidden()
	{
		// Cleared so the list holds only this test's calls; Skip(9) later steps over the nine
		// setup calls.
		GFUnityPulugin.Calls.Clear();
		var observer = Attach<GameFeatObserver>();
		Step(GamePlayer.Frame);
		const string id = "????????????ID";
		Assert.Equal(new[] { "activate(" + id + ")", "initGFIconController()", "addIconView(30,30,57,57)", "addIconView(100,30,57,57)",
			"addIconView(170,30,57,57)", "iconLoadAd(" + id + ")", "initGFPopupView()", "setPopupAdSchedule(1)", "popupLoadAd(" + id + ")" }, GFUnityPulugin.Calls);
		EngineHost.PressButton("GAME FEAT");
		Step(GamePlayer.Frame);
		EngineHost.PressButton("remove icon");
		Step(0.1f);
		Assert.Equal(new[] { "start(" + id + ")", "removeIconAd()" }, GFUnityPulugin.Calls.Skip(9));
		observer.gameObject.SetActive(false);
		// Checked without a Step, so the icons are stopped as the object is deactivated.
		Assert.Equal("iconStopAd()", GFUnityPulugin.Calls.Last());
	}
}

/*
 * Tests single world and UI components in small scenes built by hand. Load registers a one-off
 * "TEST" scene whose setup adds the component under test to a new object "T" and lets the caller
 * configure it, loads that scene, and returns the component. Go creates a named object with an
 * optional parent and components. Spy appends the messages and render callbacks it receives to a
 * string, so their order can be asserted. Host.Enter and Exit fire trigger events, and At and
 * SetTouches feed input.
 */
using System;
using System.Linq;
using RALNEDEX;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
	/// <summary>
	/// Its methods are private because they are reached by name, through SendMessage or as engine
	/// callbacks. OnPreRender records the value of GL.invertCulling at that moment.
	/// </summary>
	class Spy : MonoBehaviour
	{
		public string log = "";
		void CheckpointTriggered(string n) { log += "C" + n; }
		void FinishLineTriggered(string n) { log += "F" + n; }
		void OnPreRender() { log += GL.invertCulling; }
	}

	static T Load<T>(Action<T> setUp) where T : Component
	{
		T part = null;
		// part is only assigned when LoadScene runs the setup, which happens before the return.
		Host.AddScene("TEST", () => setUp(part = Go("T").AddComponent<T>()));
		Host.LoadScene("TEST");
		return part;
	}

	static GameObject Go(string name, Transform parent = null, params Type[] parts)
	{
		GameObject go = new GameObject(name, parts);
		go.transform.SetParent(parent);
		return go;
	}

	[Fact]
	public void CheckpointsTriggerInOrder()
	{
		GameObject[] cps = null;
		Collider car = null;
		Spy main = Load<Spy>(m => {
			m.tag = Constants.MAIN_TAG;
			Checkpoints route = Go("Route").AddComponent<Checkpoints>();
			cps = "A B C".Split().Select(n => Go(n, route.transform, typeof(Checkpoint))).ToArray();
			foreach (GameObject cp in cps) cp.SetActive(false);
			route.checkpoints = cps.Select(c => c.transform).ToArray();
			(car = Go("Car").AddComponent<Collider>()).tag = "Player";
		});
		Host.Step();
		// All three checkpoints begin inactive, and after the first frame only A is active.
		Assert.Equal(new[] { true, false, false }, cps.Select(c => c.activeSelf));
		// A collider that is not tagged Player is ignored; only the car moves the route on to the
		// next checkpoint.
		Host.Enter(cps[0], Go("Rock").AddComponent<Collider>());
		Host.Enter(cps[0], car);
		Assert.True(cps[1].activeSelf && !cps[0].activeSelf);
		Host.Enter(cps[1], car);
		Host.Enter(cps[2], car);
		// MAIN receives checkpoint numbers counted from 1, and the last checkpoint sends a
		// finish-line message instead.
		Assert.Equal("C1C2F3", main.log);
	}

	[Fact]
	public void SignalZonesLightOneSide()
	{
		Collider body = null;
		BlinkerEnabler zone = null;
		CarBehaviour car = Load<CarBehaviour>(c => {
			(zone = Go("Zone").AddComponent<BlinkerEnabler>()).collisionMask = 1 << 8;
			c.leftLight = Go("L");
			c.rightLight = Go("R");
			c.frontLights = Go("F");
			(body = Go("Body", c.transform).AddComponent<Collider>()).gameObject.layer = 8;
		});
		Host.Step();
		Func<string> lit = () => (car.leftLight.activeSelf ? "L" : "") + (car.rightLight.activeSelf ? "R" : "");
		Host.Enter(zone.gameObject, body);
		// The default direction lights the left side. Re-entering with RIGHT lights only the right
		// side, and exiting turns both off.
		Assert.Equal("L", lit());
		zone.direction = BlinkerDirection.RIGHT;
		Host.Enter(zone.gameObject, body);
		Assert.Equal("R", lit());
		Host.Exit(zone.gameObject, body);
		Assert.Equal("", lit());
		// On layer 9 the body falls outside the mask, so entering the zone lights nothing.
		body.gameObject.layer = 9;
		Host.Enter(zone.gameObject, body);
		Assert.Equal("", lit());
	}

	[Fact]
	public void FlasherBlinksWithSiren()
	{
		Blinker b = Load<Blinker>(f => {
			f.gameObject.AddComponent<MeshRenderer>();
			f.light = f.gameObject.AddComponent<Light>();
			f.blinkOn = new Material();
			f.blinkOff = new Material();
			f.interval = 0.1f;
			f.lightIntensity = 3;
			f.flasherPlace1 = f.flasherPlace2 = f.transform;
		});
		Host.Step();
		Action<bool, bool> state = (on, sound) => {
			// Each check steps 0.1 s, one interval, so the flasher flips between consecutive
			// checks while it runs.
			Host.Step(0.1f);
			Assert.Same(on ? b.blinkOn : b.blinkOff, b.GetComponent<Renderer>().sharedMaterial);
			Assert.Equal(on ? 3 : 0, b.light.intensity);
			Assert.Equal(sound, b.GetComponent<AudioSource>().isPlaying);
		};
		// OnOff starts the flashing and the siren. A second OnOff turns both off, SetActive(true)
		// starts them again, and Stop turns them off.
		b.OnOff();
		state(true, true);
		state(false, true);
		b.OnOff();
		state(false, false);
		b.SetActive(true);
		state(true, true);
		b.Stop();
		state(false, false);
	}

	[Fact]
	public void BrokenLampFlickersThenStaysLit()
	{
		GameObject bulb = null;
		Load<BrokenLamp>(l => bulb = Go("Bulb", l.transform));
		string seen = "";
		for (int i = 0; i < 50; i++)
		{
			Host.Step();
			seen += bulb.activeSelf ? 1 : 0;
		}
		// Over 50 frames the bulb goes off, on, off again, and then stays on until the end.
		Assert.Matches("^0+1+0+1+$", seen);
	}

	[Fact]
	public void BillboardsFaceTheirTarget()
	{
		Transform eye = Go("Eye").transform, label = null;
		Transform sign = Load<BillboardObject>(b => {
			b.lookTransform = eye;
			label = Go("Label", null, typeof(RectTransform)).AddComponent<CanvasBillboard>().transform;
			label.GetComponent<CanvasBillboard>().lookTransform = eye;
		}).transform;
		// After one frame, both the 3D sign and the RectTransform label are rotated to look at the
		// eye from their own positions.
		eye.position = new Vector3(3, 4, 5);
		Host.Step();
		Assert.Equal(Quaternion.LookRotation(eye.position - sign.position), sign.rotation);
		Assert.Equal(Quaternion.LookRotation(eye.position - label.position), label.rotation);
	}

	[Fact]
	public void CanvasGroupsFadeIn()
	{
		CanvasGroup shower = null;
		CanvasGroup fader = Load<CanvasGroupFader>(f => {
			f.fadeDuration = 0.5f;
			CanvasGroupShower s = Go("Shower").AddComponent<CanvasGroupShower>();
			s.startValue = 0.2f;
			s.endValue = 0.8f;
			shower = s.GetComponent<CanvasGroup>();
		}).GetComponent<CanvasGroup>();
		// With a 0.5 s fade, 0.2 s gives 0.2 / 0.5 = 0.4 alpha, while the shower is still between
		// its start of 0.2 and its end of 0.8.
		Host.Run(0.2f);
		Assert.Equal(0.4f, fader.alpha, 3);
		Assert.InRange(shower.alpha, 0.21f, 0.79f);
		Host.Run(5);
		// The upper bound allows for a small overshoot from the last frame.
		Assert.InRange(fader.alpha, 1, 1.04f);
		Assert.Equal(0.8f, shower.alpha, 3);
		// Deactivating the shower puts its alpha back to startValue at once.
		shower.gameObject.SetActive(false);
		Assert.Equal(0.2f, shower.alpha);
	}

	[Fact]
	public void PanelToTopAndGaugePulses()
	{
		Transform top = null;
		GuiDoScale gauge = Load<GuiDoScale>(g => {
			g.gameObject.AddComponent<Image>();
			g.scale = new Vector3(0.2f, 0.2f, 0);
			top = Go("Top", Go("Panel").transform, typeof(BringToTop)).transform;
			Go("Other", top.parent);
		});
		// Top is created before Other, yet it ends up as the last child (index 1).
		Assert.Same(top, top.parent.GetChild(1));
		Host.Run(1.2f);
		Vector3 now = gauge.transform.localScale;
		Assert.Equal(1.16f, now.x, 3);
		// Pause freezes the pulse exactly at the scale it had reached.
		gauge.Pause();
		Host.Run(0.3f);
		Assert.Equal(now, gauge.transform.localScale);
	}

	[Fact]
	public void MirrorCameraFlipsView()
	{
		Spy spy = null;
		Camera cam = Load<CameraInverter>(c => spy = c.gameObject.AddComponent<Spy>()).GetComponent<Camera>();
		// The expected matrix is the starting projection with x negated.
		Matrix4x4 m = cam.projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
		Host.Run(0.04f);
		Assert.Equal(m, cam.projectionMatrix);
		// The two True entries show culling was inverted during each pre-render, and the last
		// assert shows it is turned off again afterwards.
		Assert.Equal("TrueTrue", spy.log);
		Assert.False(GL.invertCulling);
	}

	[Fact]
	public void TrafficCarsGetRandomColours()
	{
		CarColorRandomizer car = Load<CarColorRandomizer>(r => {
			r.randomColors = new[] { Color.red, Color.green };
			Go("Body", r.transform, typeof(CarColorChanger));
			Go("Doors", r.transform, typeof(CarColorChanger));
		});
		// Re-enabled: its parts are awake by then.
		Func<Color[]> paint = () => {
			car.gameObject.SetActive(false);
			car.gameObject.SetActive(true);
			return car.GetComponentsInChildren<MeshRenderer>().Select(r => r.material.GetColor("_RedColor")).ToArray();
		};
		Assert.All(paint(), c => Assert.Contains(c, car.randomColors));
		// Without custom colours, every part is painted a colour that is neither in randomColors
		// nor black.
		car.useCustomColors = false;
		Assert.All(paint(), c => Assert.DoesNotContain(c, car.randomColors.Append(Color.black)));
	}

	[Fact]
	public void SplineWalkerSetsAnimatorSpeed()
	{
		// The animator's speed is still 0 after the first frame and reaches 7 on the second.
		Animator a = Load<AnimatorSplineMove>(w => w.speed = 7).GetComponent<Animator>();
		Host.Step();
		Assert.Equal(0, a.GetFloat("speed"));
		Host.Step();
		Assert.Equal(7, a.GetFloat("speed"));
	}

	/// <summary>The mouse at (x, y), pressed or released this frame, then one frame.</summary>
	static void At(float x, float y, bool down, bool up)
	{
		Host.SetMouse(new Vector3(x, y, 0), down, up);
		Host.Step();
	}

	[Fact]
	public void GesturesGiveSwipeMovesAndPinch()
	{
		GestureDetector d = Load<GestureDetector>(g => { });
		Assert.Same(d, GestureDetector.Instance);
		string log = "";
		d.onMove += v => log += "m" + v;
		d.onSwipe += v => log += "s" + v;
		d.onZoom += z => log += "z" + z;
		// Pressing at (10,10) moves by (0,0), the drag to (15,12) moves by (5,2), and releasing at
		// (30,20) swipes by the release point minus the press point, (20,10).
		At(10, 10, true, false);
		At(15, 12, false, false);
		At(30, 20, false, true);
		// Touches at (0,0) and (20,0) that moved by -5 and +5 went from 10 apart to 20 apart, and
		// they log a zoom of -10.
		Host.SetTouches(new Touch { deltaPosition = new Vector2(-5, 0) }, new Touch { position = new Vector2(20, 0), deltaPosition = new Vector2(5, 0) });
		At(0, 0, true, false);
		Assert.Equal("m(0.00, 0.00)m(5.00, 2.00)s(20.00, 10.00)z-10", log);
		// Disabling the detector clears the static Instance.
		d.enabled = false;
		Assert.Null(GestureDetector.Instance);
	}

	[Fact]
	public void GesturesInACanvasKeepToTheOverlay()
	{
		GestureDetector d = null;
		Load<Canvas>(c => {
			GameObject child = Go("Gestures", c.transform);
			// The child is kept inactive until touchOverlay is set, so the detector is enabled
			// with its overlay already in place.
			child.SetActive(false);
			d = child.AddComponent<GestureDetector>();
			(d.touchOverlay = Go("Overlay", c.transform, typeof(RectTransform)).GetComponent<RectTransform>()).position = new Vector3(0, 100, 0);
			child.SetActive(true);
		});
		string log = "";
		d.onSwipe += v => log += "s" + v;
		// The press at (150,50) starts no gesture. The swipe runs from (10,90) to (30,80), which
		// gives (20,-10).
		At(150, 50, true, false);
		At(10, 90, true, false);
		At(30, 80, false, true);
		Assert.Equal("s(20.00, -10.00)", log);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GarageWidgetsFollowLockAndSelection()
	{
		GameObject[] w = null;
		GarageGUIController g = Load<GarageGUIController>(c => {
			w = "Select Selected Price Buy Lock Money".Split().Select(n => Go(n, c.transform, typeof(Text))).ToArray();
			c.selectBtn = w[0];
			c.selectLbl = w[1];
			c.priceLbl = w[2];
			c.buyBtn = w[3];
			c.lockIcon = w[4];
			c.moneyTxt = w[5].GetComponent<Text>();
		});
		// One digit per widget, in the order Select, Selected, Price, Buy, Lock, with 1 for
		// active.
		Func<string> shown = () => string.Concat(w.Take(5).Select(o => o.activeSelf ? 1 : 0));
		g.CarLocked(true);
		g.SetPrice(300);
		// A locked car shows the price, the Buy button and the lock. An unlocked car shows only
		// Select, and a selected car shows only the Selected label.
		Assert.Equal("00111", shown());
		Assert.True(Shows("Price: price : 300"));
		g.CarLocked(false);
		Assert.Equal("10000", shown());
		g.CarSelected(true);
		Assert.Equal("01000", shown());
		g.ShowMoney("500", Color.red);
		// The money text stays red for between 0.9 and 1.1 seconds, then goes back to white.
		Host.Run(0.9f);
		Assert.Equal(Color.red, g.moneyTxt.color);
		Host.Run(0.2f);
		Assert.Equal(Color.white, g.moneyTxt.color);
	}

	[Fact]
	public void BuildInfoLockAndHandOver()
	{
		// Car 2 starts locked, and unlocking it survives loading another scene. A new CarLocker on
		// a plain object reads as locked.
		CarLocker car = OGResources.Cars.GetAll()[2].GetComponent<CarLocker>();
		Assert.True(car.IsLocked);
		car.SetCarLocked(false);
		SceneTransaction.Instance.Put("t", 5);
		Load<BuildBehaviour>(b => {
			b.bundleName = "app";
			b.buildVersion = "2.5";
			b.code = 7;
		});
		Assert.Equal("app 2.5 7", Build.BundleName + " " + Build.Version + " " + Build.Code);
		Assert.False(car.IsLocked);
		Assert.True(Go("O").AddComponent<CarLocker>().IsLocked);
		// Pop returns the value that was put only once; the second Pop gets the default 0.
		Assert.Equal(5, SceneTransaction.Instance.Pop("t", 0));
		Assert.Equal(0, SceneTransaction.Instance.Pop("t", 0));
	}

	[Fact]
	public void PlateColoursSkipMissingParts()
	{
		CarNumber plate = Go("Plate", null, typeof(Text), typeof(Image)).AddComponent<CarNumber>();
		plate.numberText = plate.GetComponent<Text>();
		Image back = plate.numberBackground = plate.GetComponent<Image>();
		Sprite eu = new Sprite();
		// "Bare" has neither text nor background assigned, so its setters must do nothing without
		// error, while the full plate gets all three changes.
		foreach (CarNumber n in new[] { plate, Go("Bare").AddComponent<CarNumber>() })
		{
			n.SetTextColor(Color.blue);
			n.SetBackground(eu);
			n.SetBackgroundColor(Color.yellow);
		}
		Assert.Equal(Color.blue, plate.numberText.color);
		Assert.Same(eu, back.sprite);
		Assert.Equal(Color.yellow, back.color);
	}

	[Fact]
	public void HandsFollowTheSavedToggle()
	{
		Func<bool> hands = () => PlayerCar.GetComponent<CarBehaviour>().hands.activeSelf;
		// The hands default to visible. Turning them off hides the player car's hands, and that
		// choice holds when LEVEL_1 is opened again.
		Assert.True(ToggleHands.IsHandsVisible());
		Open(OGScene.LEVEL_1);
		Press("OnToggleChanged", false);
		Assert.False(hands());
		Open(OGScene.LEVEL_1);
		Host.Step();
		Assert.False(hands());
		Press("OnToggleChanged", true);
		Assert.True(hands());
	}
}

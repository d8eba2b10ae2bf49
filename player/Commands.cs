/*
 * Parses one script line and acts it out on the running game through Host. Taps and holds send
 * pointer input to a point on a control found by name, back presses Escape, wait lets time pass,
 * crash makes two cars collide, and show prints what is on screen along with the profile, garage
 * and derby cars. Controls are gathered from the roots that Roots lists, in order; Find and
 * Describe both take them in the order Controls returns, which is how a NAME#2 printed by show is
 * looked up again. Before a press, the point is raycast on the GUI layer, and any other collider
 * found there is reported as covering the control.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Components;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using UnityEngine;
using UnityEngine.EventSystems;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Tools.StateMachine;
using Text = UnityEngine.UI.Text;
using UiButton = UnityEngine.UI.Button;

namespace Player
{
	/// <summary>
	/// The device's and the physics' part, one typed command at a time:
	/// tap NAME | hold NAME SECONDS [DX DY] | back | wait SECONDS | crash A B SPEED | show | quit.
	/// A NAME is a control's object name (or a uGUI button's label, or the label of a button drawn
	/// with OnGUI), NAME#2 the second of that name as show lists them; "tap nothing" touches the
	/// screen where no control is.
	/// </summary>
	public static class Commands
	{
		/// <summary>
		/// Runs the command and returns what it prints; the game's log lines go to the console.
		/// </summary>
		public static string Execute(string line)
		{
			// Splitting drops repeated spaces. A blank line, or one starting with #, is a comment
			// and prints nothing.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return "";
			}
			// rest keeps the spaces inside a name, so tap can match a control or label that
			// contains spaces.
			string rest = line.Trim().Substring(words[0].Length).Trim();
			try
			{
				switch (words[0])
				{
					case "tap":
						return Tap(rest);
					case "hold":
						return Hold(words);
					case "back":
						// Menu.Update closes the top menu on the key's release, so the key is held
						// down for one frame and released on the next.
						Host.SetKey(KeyCode.Escape, true);
						Host.Frame();
						Host.SetKey(KeyCode.Escape, false);
						Host.Frame();
						return "";
					case "wait":
						Host.Run(Number(words[1]));
						return "";
					case "crash":
						return Crash(words[1], words[2], Number(words[3]));
					case "show":
						return Show();
					case "quit":
						Host.Quit();
						return "";
				}
				return "Unknown command \"" + words[0] + "\". Commands: tap, hold, back, wait, crash, show, quit.";
			}
			catch (IndexOutOfRangeException)
			{
				// A missing argument shows up as an index past the end of words, and a bad number
				// as the parser's format error. Any other exception passes on to the caller.
				return "Missing arguments: " + line.Trim();
			}
			catch (FormatException)
			{
				return "Not a number in: " + line.Trim();
			}
		}

		private static float Number(string word)
		{
			// The invariant culture reads a dot as the decimal point whatever the machine's
			// locale.
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		private static string Tap(string name)
		{
			Component control = Find(name);
			if (control is UiButton)
			{
				// A uGUI button is clicked directly rather than through the pointer. It counts as
				// covered only when the GUI collider at its screen point belongs to a menu higher
				// in the stack, or to no menu while the button sits in one.
				Vector3 screen = GuiManager.Instance.UiRoot.Camera.WorldToScreenPoint(control.transform.position);
				Collider hit = Hit(new Vector2(screen.x, screen.y));
				if (hit != null && MenuIndex(hit) > MenuIndex(control))
				{
					return "\"" + name + "\" is covered by \"" + hit.name + "\".";
				}
				((UiButton)control).OnPointerClick(new PointerEventData());
				Host.Run(0.04f);
				return "";
			}
			// A control found by name wins over an OnGUI label with the same text, because OnGUI
			// labels are tried only when Find returned nothing.
			if (control == null && GUI.Drawn.Contains(name))
			{
				Host.ClickGuiButton(name);
				Host.Run(0.04f);
				return "";
			}
			if (control == null && name != "nothing")
			{
				return "No control \"" + name + "\" on screen.";
			}
			Vector2 point = control == null ? Empty() : Point(control, 0f);
			// Being covered is reported but does not stop the tap. The press lasts one frame, and
			// a short run follows the release.
			string covered = control == null ? "" : Covered(control, point);
			Host.SetPointer(point, true);
			Host.Frame();
			Host.SetPointer(point, false);
			Host.Run(0.04f);
			return covered;
		}

		private static string Hold(string[] words)
		{
			int end = words.Length;
			float dx = 0f, dy = 0f, parsed;
			// Drag offsets are present when there are at least five words and the third word from
			// the end is a number: hold Steer Wheel 2 30 0 reads as the name Steer Wheel, 2
			// seconds and a drag of 30, 0.
			if (end >= 5 && float.TryParse(words[end - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
			{
				dx = Number(words[end - 2]);
				dy = Number(words[end - 1]);
				end -= 2;
			}
			float seconds = Number(words[end - 1]);
			// The name is made of the words between the command and the seconds, joined with
			// single spaces.
			string name = string.Join(" ", words, 1, end - 2);
			Component control = Find(name);
			// Only GuiComponent controls can be held, because Point needs their Bounds, so uGUI
			// buttons are refused here.
			if (!(control is GuiComponent))
			{
				return "No control \"" + name + "\" to hold on screen.";
			}
			Vector2 point = Point(control, 0.25f);
			string covered = Covered(control, point);
			Host.SetPointer(point, true);
			Host.Frame();
			// After one frame at the start point, the pointer moves by the offset and stays down
			// for the given seconds. The player's inputs are read before the release, while the
			// hold is still in effect.
			Host.SetPointer(point + new Vector2(dx, dy), true);
			Host.Run(seconds);
			string inputs = Inputs();
			Host.SetPointer(point + new Vector2(dx, dy), false);
			Host.Frame();
			return (covered + inputs).TrimEnd();
		}

		// A point on the control, the given fraction of its height above its centre.
		private static Vector2 Point(Component control, float up)
		{
			Bounds bounds = ((GuiComponent)control).Bounds;
			// With up set to 0.25 and a height of 2 world units, the point is 0.5 units above the
			// centre, projected through the GUI camera.
			Vector3 point = GuiManager.Instance.GuiCamera.WorldToScreenPoint(bounds.center + Vector3.up * (bounds.size.y * up));
			return new Vector2(point.x, point.y);
		}

		private static Collider Hit(Vector2 point)
		{
			RaycastHit hit;
			// Only colliders on the GUI layer count, and the nearest one along the ray is
			// returned.
			return Physics.Raycast(GuiManager.Instance.GuiCamera.ScreenPointToRay(point), out hit, Mathf.Infinity, 1 << GuiManager.Instance.GuiLayer) ? hit.collider : null;
		}

		private static string Covered(Component control, Vector2 point)
		{
			if (!GuiManager.Instance.enabled)
			{
				return "The GUI takes no input now (GuiManager is disabled).";
			}
			Collider hit = Hit(point);
			// Any collider at the point other than one on the control's own object counts as
			// covering it; no hit at all counts as clear.
			return hit != null && hit.gameObject != control.gameObject ? "\"" + control.name + "\" is covered by \"" + hit.name + "\"." : "";
		}

		// The place in the menu stack of the menu holding c; above them all when none does.
		private static int MenuIndex(Component c)
		{
			Menu menu = c.GetComponentInParent<Menu>();
			// A higher index is higher in the stack. A component outside every menu gets
			// int.MaxValue and so ranks above all of them.
			return menu != null ? Manager<MenuManager>.Instance.MenuStack.IndexOf(menu) : int.MaxValue;
		}

		private static Vector2 Empty()
		{
			// This scans a 20-pixel grid from (10, 10), row by row from the bottom of the screen,
			// and takes the first point no GUI collider covers. It returns (0, 0) when every point
			// is covered.
			for (int y = 10; y < Screen.height; y += 20)
			{
				for (int x = 10; x < Screen.width; x += 20)
				{
					if (Hit(new Vector2(x, y)) == null)
					{
						return new Vector2(x, y);
					}
				}
			}
			return Vector2.zero;
		}

		// What is on screen, in order: the open menus from the top one down (the HUD when none is
		// open, since a menu covers it), the profile bar, the upgrade notice while more than halfway
		// in.
		private static List<Transform> Roots()
		{
			List<Transform> roots = new List<Transform>();
			MenuManager menus = Manager<MenuManager>.Instance;
			// The loop walks the stack from its last entry, the top menu, downwards. With no
			// MenuManager it starts at -1 and adds nothing.
			for (int i = menus != null ? menus.MenuStack.Count - 1 : -1; i >= 0; i--)
			{
				roots.Add(menus.MenuStack[i].transform);
			}
			if (HudManager.Instance != null && roots.Count == 0)
			{
				roots.Add(HudManager.Instance.transform.Find("Hud"));
			}
			if (PlayerProfileBar.Instance != null)
			{
				roots.Add(PlayerProfileBar.Instance.transform);
			}
			UpgradeInstalledNotifier notifier = UnityEngine.Object.FindObjectOfType<UpgradeInstalledNotifier>();
			Vector2 panel = notifier != null ? notifier.SlidePanel.GetComponent<RectTransform>().anchoredPosition : Vector2.zero;
			// The panel counts as shown when its anchored position is nearer the shown position
			// than the hidden one.
			if (notifier != null && Vector2.Distance(panel, notifier.SlidePanel.ShownPosition) < Vector2.Distance(panel, notifier.SlidePanel.HiddenPosition))
			{
				roots.Add(notifier.transform);
			}
			// A missing Hud child gives null, which is dropped here along with inactive roots.
			return roots.FindAll(root => root != null && root.gameObject.activeInHierarchy);
		}

		private static bool IsControl(Component c)
		{
			GuiComponent gui = c as GuiComponent;
			if (gui != null)
			{
				Collider collider = gui.GetComponent<Collider>();
				// A GUI control counts only while its collider is enabled, and a uGUI button only
				// while it is enabled and interactable.
				return collider != null && collider.enabled;
			}
			UiButton button = c as UiButton;
			return button != null && button.enabled && button.interactable;
		}

		private static string Label(Component c)
		{
			Text text = c is UiButton ? c.GetComponentInChildren<Text>() : null;
			return text != null ? text.text : "";
		}

		private static List<Component> Controls()
		{
			List<Component> controls = new List<Component>();
			foreach (Transform root in Roots())
			{
				// The list keeps the order of Roots and, within each root, hierarchy order; this
				// order decides the #N numbers.
				controls.AddRange(Array.FindAll(root.GetComponentsInChildren<Component>(), IsControl));
			}
			return controls;
		}

		private static Component Find(string name)
		{
			int index = 1;
			// A #N suffix selects the N-th match, counting from 1. A # at the very start stays
			// part of the name.
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
			{
				name = name.Substring(0, hash);
			}
			// Object names match regardless of case, while labels must match exactly.
			List<Component> found = Controls().FindAll(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase) || Label(c) == name);
			// An N past the number of matches gives null, which callers report as no such control.
			return index >= 1 && index <= found.Count ? found[index - 1] : null;
		}

		private static string Show()
		{
			StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
			MenuManager menus = Manager<MenuManager>.Instance;
			if (menus != null)
			{
				// The stack is listed from its first entry, the bottom menu, up to the top, which
				// is the reverse of the order Roots uses.
				text.Append("menus: " + string.Join(" > ", menus.MenuStack.ConvertAll(menu => menu.GetType().Name)) + "\n");
			}
			// The controls are gathered once so that Describe can number controls that share a
			// name.
			List<Component> controls = Controls();
			foreach (Transform root in Roots())
			{
				text.Append(root.name.Replace("(Clone)", "") + ":\n");
				foreach (Component c in root.GetComponentsInChildren<Component>())
				{
					string line = Describe(c, controls);
					if (line != null)
					{
						text.Append("  " + line + "\n");
					}
				}
			}
			if (GUI.Drawn.Count > 0)
			{
				text.Append("OnGUI: " + string.Join(" | ", GUI.Drawn) + "\n");
			}
			if (PlayerProfileManager.Instance != null)
			{
				PlayerProfile profile = PlayerProfile.Instance;
				text.AppendFormat("profile: {0} Dollars, {1} VC, {2} XP, level {3}, touch mode {4}\n", profile.Dollars, profile.VCAmount, profile.XP, profile.Level, profile.TouchInputMode);
			}
			if (GarageManager.Instance != null)
			{
				GarageManager garage = GarageManager.Instance;
				text.Append("garage: car " + garage.SelectedCarSlot.Car.name + ", boosts: ");
				text.Append(string.Join(", ", Array.ConvertAll(garage.BoostStorage.Boosts, boost => boost != null ? boost.Name : "-")) + "\n");
			}
			DerbyGameMode mode = Derby();
			if (mode != null && mode.SpawnedCars != null)
			{
				foreach (AdvancedCar car in mode.SpawnedCars)
				{
					// Health and armor print rounded to whole numbers. A car is marked wrecked
					// when its damage is broken, and wheels lost when any of its wheels is broken.
					text.AppendFormat("car {0}: health {1:0}/{2:0}, armor {3:0}{4}{5}\n", CarName(car), car.VehicleDamage.Health, car.VehicleDamage.MaxHealth,
						car.VehicleDamage.Armor, car.VehicleDamage.IsBroken ? ", wrecked" : "", car.WheelData.Exists(w => w.IsBroken) ? ", wheels lost" : "");
					text.Append(Parts(car));
					DerbyCarAI ai = car.GetComponent<DerbyCarAI>();
					if (ai != null)
					{
						text.Append(Bot(ai));
					}
				}
				text.Append(Inputs());
			}
			return text.ToString().TrimEnd();
		}

		// The car's breakable parts, each with its health, or broken off; a mesh is dented where it
		// differs from the prefab's.
		private static string Parts(AdvancedCar car)
		{
			// The prefab is found by the car's ID, and its breakable parts are paired with the
			// car's by index, so both lists must keep the same order.
			AdvancedCar prefab = Data.Cars.Cars.Find(c => c.ID == car.ID);
			List<string> parts = new List<string>();
			for (int i = 0; i < car.BreakableParts.Count; i++)
			{
				Transform part = car.BreakableParts[i].Target;
				Transform original = prefab.BreakableParts[i].Target;
				VehiclePart vehiclePart = part != null ? part.GetComponent<VehiclePart>() : null;
				// The prefab's part name is used because the car's part may be gone. A missing
				// part, a part without a VehiclePart, or a broken one prints as broken off.
				parts.Add(original.name + (vehiclePart == null || vehiclePart.IsBroken ? " broken off" : string.Format(" {0:0}/{1:0}", vehiclePart.Health, vehiclePart.MaxHealth))
					+ (part != null && Dented(part, original) ? " dented" : ""));
			}
			return "  parts: " + string.Join(", ", parts) + (Dented(car.transform, prefab.transform) ? "; body dented" : "") + "\n";
		}

		private static bool Dented(Transform part, Transform original)
		{
			MeshFilter mesh = part.GetComponent<MeshFilter>();
			// Vertices are compared in order, so any moved vertex marks the mesh as dented. A part
			// without a MeshFilter is never dented.
			return mesh != null && !mesh.sharedMesh.vertices.SequenceEqual(original.GetComponent<MeshFilter>().sharedMesh.vertices);
		}

		private static string Describe(Component c, List<Component> controls)
		{
			// A zero x scale on the component or on any parent counts as hidden, just like a
			// disabled renderer or behaviour.
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (t.localScale.x == 0f)
				{
					return null;
				}
			}
			if (c is Renderer && !((Renderer)c).enabled || c is Behaviour && !((Behaviour)c).enabled)
			{
				return null;
			}
			if (controls.Contains(c))
			{
				List<Component> same = controls.FindAll(other => other.name == c.name);
				// A number is added only when another control has the same name; the second of two
				// Ok buttons prints as Ok#2.
				string name = same.Count > 1 ? c.name + "#" + (same.IndexOf(c) + 1) : c.name;
				string label = Label(c);
				if (c is SteeringWheel)
				{
					label = "angle " + ((SteeringWheel)c).SteeringAngle.ToString("0.00", CultureInfo.InvariantCulture);
				}
				else if (c is AccelerationSlider)
				{
					label = "input " + ((AccelerationSlider)c).Input.ToString("0.00", CultureInfo.InvariantCulture);
				}
				return "button " + name + (label.Length > 0 ? " (" + label + ")" : "");
			}
			// A uGUI button that is not interactable is not a control, so it is listed here as
			// locked.
			if (c is UiButton && !((UiButton)c).interactable)
			{
				return "button " + c.name + " (locked)";
			}
			if (c is TextMesh && !string.IsNullOrEmpty(((TextMesh)c).text))
			{
				return "text " + c.name + ": " + ((TextMesh)c).text.Replace("\n", " / ");
			}
			// Text inside a uGUI button is skipped because it already shows as that button's
			// label.
			if (c is Text && ((Text)c).text.Length > 0 && c.GetComponentInParent<UiButton>() == null)
			{
				return "text " + c.name + ": " + ((Text)c).text.Replace("\n", " / ");
			}
			CarHudPart carHud = c.GetComponentInParent<CarHudPart>();
			if (carHud != null && c == carHud.NitroRenderer)
			{
				// The cutoff runs from NitroAlphaMax at empty to NitroAlphaMin at full. With a max
				// of 1, a min of 0 and a cutoff of 0.25, the bar prints 75%.
				return "bar " + c.name + ": " + Mathf.RoundToInt(Mathf.InverseLerp(carHud.NitroAlphaMax, carHud.NitroAlphaMin, carHud.NitroRenderer.material.GetFloat("_Cutoff")) * 100f) + "%";
			}
			if (c is Bar)
			{
				return "bar " + c.name + ": " + Mathf.RoundToInt(((Bar)c).Progress * 100f) + "%";
			}
			Sprite sprite = c is SpriteRenderer ? ((SpriteRenderer)c).sprite : c is UnityEngine.UI.Image ? ((UnityEngine.UI.Image)c).sprite : null;
			// Any other component prints only when it shows a sprite with a non-empty name.
			return sprite != null && sprite.name.Length > 0 ? "image " + c.name + ": " + sprite.name : null;
		}

		// The derby being played, if any.
		private static DerbyGameMode Derby()
		{
			return GameModeManager.Instance != null ? GameModeManager.Instance.GameMode as DerbyGameMode : null;
		}

		private static string CarName(AdvancedCar car)
		{
			DerbyCarAI ai = car.GetComponent<DerbyCarAI>();
			// A car with a driver profile is named after that profile; any other car uses its
			// object name.
			return ai != null && ai.DriverProfile != null ? ai.DriverProfile.Name : car.name;
		}

		private static string Inputs()
		{
			DerbyGameMode mode = Derby();
			AdvancedCar car = mode != null ? mode.PlayerCar : null;
			if (car == null)
			{
				return "";
			}
			return "player inputs: " + Drive(car) + "\n";
		}

		private static string Drive(AdvancedCar car)
		{
			return string.Format(CultureInfo.InvariantCulture, "motor {0:0.00}, brake {1:0.00}, steer {2:0.0} degrees", car.MotorInput, car.BrakeInput, car.SteerInputAngle);
		}

		// A bot's state (its state machine keeps it to itself), target and inputs.
		private static string Bot(DerbyCarAI ai)
		{
			// The private field is read by its name, so renaming currentState in StateMachine
			// makes GetField return null and this line throw.
			object state = typeof(StateMachine<DerbyCarAI>).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ai.StateMachine);
			AdvancedCar target = ai.Target != null ? ai.Target.GetComponent<AdvancedCar>() : null;
			return "  ai: state " + (state != null ? state.GetType().Name : "-") + ", target " + (target != null ? CarName(target) : "-") + ", " + Drive(ai.Car) + "\n";
		}

		// A car of the level by name ("Player", the driver's name, or the name the game gave it),
		// or one of its parts as "CAR:PART" (e.g. "Player:WheelRL").
		private static Collider CarCollider(string name)
		{
			string[] parts = name.Split(':');
			DerbyGameMode mode = Derby();
			// The car part of the name matches the driver's name regardless of case, or the object
			// name exactly.
			AdvancedCar car = mode == null ? null : mode.SpawnedCars.Find(c => string.Equals(CarName(c), parts[0], StringComparison.OrdinalIgnoreCase) || c.name == parts[0]);
			if (car == null)
			{
				return null;
			}
			foreach (Collider collider in car.GetComponentsInChildren<Collider>())
			{
				// Without a part name, the first enabled collider that is not a wheel is taken.
				// With one, the first collider whose object has exactly that name is taken,
				// enabled or not.
				if (parts.Length > 1 ? collider.name == parts[1] : collider.enabled && !(collider is WheelCollider))
				{
					return collider;
				}
			}
			return null;
		}

		private static string Crash(string a, string b, float speed)
		{
			Collider first = CarCollider(a);
			Collider second = CarCollider(b);
			if (first == null || second == null)
			{
				// When both cars are missing, the first name is the one reported.
				return "No car \"" + (first == null ? a : b) + "\" in the level.";
			}
			// The velocity of the hit is the first car's forward direction times the speed, and
			// one frame then passes before the command returns.
			Host.Collide(first, second, first.attachedRigidbody.transform.forward * speed);
			Host.Frame();
			return "";
		}
	}
}

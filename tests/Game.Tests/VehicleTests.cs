/*
 * Builds derby cars the way their prefab lays them out, drives simulated hits, joint breaks,
 * frames and elapsed time through Host, and checks health, armor, part health, events and mesh
 * vertices against numbers worked from the damage rules. BuildCar keeps the root inactive while it
 * adds the body, wheels, damage, visuals and configurator, runs the optional setup, and only then
 * activates the car. Obstacle gives Rigidbody-less colliders, which count as hits from something
 * that is not a vehicle. MeshObject gives vertex-only meshes for the dent tests. Every test calls
 * Host.Reset first, so objects and time from an earlier test don't leak in.
 */
using System;
using System.Collections.Generic;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Props;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;

namespace Game.Tests
{
	// Cars, their damage, parts, dents and setup (Part 1, jobs 1-4). A hit at 20 m/s on a collider
	// with multiplier 1 deals (20 x 0.1)^2 = 4 damage.
	public class VehicleTests
	{
		/// <summary>
		/// Relative velocity for most hits. With multiplier 1 it deals 4 damage, so a car at the
		/// 100 health the tests start from is left with 96.
		/// </summary>
		private static readonly Vector3 Speed20 = new Vector3(0f, 0f, 20f);

		// A derby car as its prefab is made: a Vehicles-layer body with a Rigidbody and a box
		// collider (damage multiplier 1), four wheels, damage, looks and configurator. setup runs
		// before the car wakes.
		private static DerbyCar BuildCar(string name, Action<DerbyCar> setup = null)
		{
			// Kept inactive so no component wakes before the whole car and the setup are in place.
			// Unity wakes them all at the SetActive(true) below.
			GameObject root = new GameObject(name);
			root.SetActive(false);
			// The loose body in the no-damage test shares this layer, so being on the Vehicles
			// layer alone does not make an object hurt a car.
			root.layer = LayerMask.NameToLayer("Vehicles");
			root.AddComponent<Rigidbody>();
			BoxCollider body = root.AddComponent<BoxCollider>();
			DerbyCar car = root.AddComponent<DerbyCar>();
			// Index order matters to the tests: wheel 1 steers and wheel 2 does not, so the first
			// two are the front pair.
			for (int i = 0; i < 4; i++)
			{
				WheelCollider wheel = Child(root, "Wheel" + i).AddComponent<WheelCollider>();
				car.WheelData.Add(new WheelData { Collider = wheel });
			}
			DerbyCarDamage damage = root.AddComponent<DerbyCarDamage>();
			// The body is the only listed collider. A hit on an unlisted collider, like the roof
			// in the no-damage test, deals nothing. A setup can change this multiplier or add
			// colliders before the car wakes.
			damage.Colliders = new List<ColliderDamageModifier> { new ColliderDamageModifier { Collider = body, DamageMultiplier = 1f } };
			root.AddComponent<DerbyCarVisuals>();
			root.AddComponent<CarConfigurator>();
			// Runs while the root is still inactive, so the changes are seen when the car wakes.
			if (setup != null)
			{
				setup(car);
			}
			root.SetActive(true);
			return car;
		}

		// A static obstacle: a box collider with no Rigidbody, on the given layer.
		private static GameObject Obstacle(string name, int layer = 0)
		{
			// Has no Rigidbody, so a hit from it has a null Inflicter and raises no vehicle event.
			GameObject obstacle = new GameObject(name);
			obstacle.layer = layer;
			obstacle.AddComponent<BoxCollider>();
			return obstacle;
		}

		/// <summary>
		/// The dent tests read back only vertex positions, so the mesh gets vertices and nothing
		/// else.
		/// </summary>
		private static MeshFilter MeshObject(GameObject gameObject, params Vector3[] vertices)
		{
			MeshFilter filter = gameObject.AddComponent<MeshFilter>();
			filter.sharedMesh = new Mesh { vertices = vertices };
			return filter;
		}

		// Job 1: a car hit by another car takes damage.
		[Fact]
		public void CarHitByAnotherCarTakesDamage()
		{
			Host.Reset();
			DerbyCar attacker = BuildCar("Attacker");
			DerbyCar victim = BuildCar("Victim");
			DamageInformation byVehicle = null;
			victim.VehicleDamage.OnDamagedByVehicle += info => byVehicle = info;

			// The first argument is the collider that is hit, the second is what hit it, and the
			// vector is their relative velocity.
			Host.Collide(victim.gameObject, attacker.gameObject, Speed20);

			// 100 less the 4 from a 20 m/s hit, checked to 3 decimal places.
			Assert.Equal(96f, victim.VehicleDamage.Health, 3);
			Assert.Same(attacker, byVehicle.Inflicter);
			Assert.Same(victim, byVehicle.Receiver);
		}

		[Fact]
		public void ColliderModifierAndAttackerMultiplierScaleDamage()
		{
			Host.Reset();
			DerbyCar attacker = BuildCar("Attacker");
			attacker.VehicleDamage.AttackDamageMultiplier = 0.5f;
			// Raises the victim's body multiplier to 3 before it wakes.
			DerbyCar victim = BuildCar("Victim", car => car.GetComponent<DerbyCarDamage>().Colliders[0].DamageMultiplier = 3f);
			DamageInformation damaged = null;
			victim.VehicleDamage.OnDamaged += info => damaged = info;

			Host.Collide(victim.gameObject, attacker.gameObject, Speed20);

			// 4 x 3 = 12 raw, x 3 again = 36, x 0.5 for the attacker = 18.
			Assert.Equal(12f, damaged.RawDamage, 3);
			Assert.Equal(18f, damaged.Damage, 3);
			// 100 - 18 = 82.
			Assert.Equal(82f, victim.VehicleDamage.Health, 3);
			// The reported modifier is the very entry listed in the victim's Colliders.
			Assert.Same(victim.VehicleDamage.Colliders[0], damaged.ColliderDamageModifier);
		}

		[Fact]
		public void DamageAboveTheCapIsCutToTheCap()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			// Health is 975 after a 25 hit, so setting MaxHealth on an awake car also fills Health
			// to it.
			victim.VehicleDamage.MaxHealth = 1000f;
			DamageInformation damaged = null;
			victim.VehicleDamage.OnDamaged += info => damaged = info;

			// 300 m/s: 900 raw damage against the cap of 25.
			Host.Collide(victim.gameObject, Obstacle("Wall"), new Vector3(0f, 0f, 300f));

			// 300 x 0.1 = 30, squared is 900, cut to exactly 25, so the check needs no tolerance.
			Assert.Equal(25f, damaged.Damage);
			Assert.Equal(975f, victim.VehicleDamage.Health, 3);
		}

		[Fact]
		public void HitsOnWheelsPropsUnlistedCollidersAndBodiesWithoutVehicleDealNoDamage()
		{
			Host.Reset();
			BoxCollider roof = null;
			// The roof collider is added in setup but never listed in Colliders.
			DerbyCar victim = BuildCar("Victim", car => roof = Child(car.gameObject, "Roof").AddComponent<BoxCollider>());
			DerbyCar attacker = BuildCar("Attacker");
			int damaged = 0;
			victim.VehicleDamage.OnDamaged += info => damaged++;
			// On the Vehicles layer with a Rigidbody, but with no vehicle component.
			GameObject vehicleBody = Obstacle("Loose body", LayerMask.NameToLayer("Vehicles"));
			vehicleBody.AddComponent<Rigidbody>();
			Collider wall = Obstacle("Wall").collider;

			// A wheel struck by a car body.
			Host.Collide(victim.WheelData[0].Collider, attacker.collider, Speed20);
			// A crate on the Props layer.
			Host.Collide(victim.gameObject, Obstacle("Crate", LayerMask.NameToLayer("Props")), Speed20);
			// The unlisted roof against a wall.
			Host.Collide(roof, wall, Speed20);
			Host.Collide(victim.gameObject, vehicleBody, Speed20);

			Assert.Equal(0, damaged);
			Assert.Equal(100f, victim.VehicleDamage.Health);
		}

		[Fact]
		public void HitFromAnythingButAVehicleDamagesWithoutInflicter()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			DamageInformation damaged = null;
			bool byVehicle = false;
			victim.VehicleDamage.OnDamaged += info => damaged = info;
			victim.VehicleDamage.OnDamagedByVehicle += info => byVehicle = true;

			Host.Collide(victim.gameObject, Obstacle("Wall"), Speed20);

			Assert.Equal(96f, victim.VehicleDamage.Health, 3);
			Assert.Null(damaged.Inflicter);
			Assert.False(byVehicle);
		}

		[Fact]
		public void OnBrokenIsRaisedOnlyByTheHitThatEmptiesHealth()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			// Hits of 4 take 6 to 2, then to 0, which breaks the car. The third hit still raises
			// OnDamaged but not OnBroken, and health stays at 0 rather than going negative.
			victim.VehicleDamage.MaxHealth = 6f;
			int damaged = 0;
			int broken = 0;
			victim.VehicleDamage.OnDamaged += info => damaged++;
			victim.VehicleDamage.OnBroken += info => broken++;
			GameObject wall = Obstacle("Wall");

			Host.Collide(victim.gameObject, wall, Speed20);
			Assert.Equal(0, broken);
			Host.Collide(victim.gameObject, wall, Speed20);
			Host.Collide(victim.gameObject, wall, Speed20);

			Assert.Equal(3, damaged);
			Assert.Equal(1, broken);
			Assert.True(victim.VehicleDamage.IsBroken);
			Assert.Equal(0f, victim.VehicleDamage.Health);
		}

		[Fact]
		public void ArmorTakesDamageBeforeHealth()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			// Setting MaxArmor fills Armor to 6. The first hit spends 4 of it and leaves 2. The
			// second spends the last 2 and passes the other 2 on to health, leaving 98.
			victim.VehicleDamage.MaxArmor = 6f;
			GameObject wall = Obstacle("Wall");

			Host.Collide(victim.gameObject, wall, Speed20);
			Assert.Equal(2f, victim.VehicleDamage.Armor, 3);
			Assert.Equal(100f, victim.VehicleDamage.Health, 3);

			Host.Collide(victim.gameObject, wall, Speed20);
			Assert.Equal(0f, victim.VehicleDamage.Armor);
			Assert.Equal(98f, victim.VehicleDamage.Health, 3);
		}

		[Fact]
		public void InvincibleCarTakesNoHits()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			DerbyCar attacker = BuildCar("Attacker");
			int events = 0;
			victim.VehicleDamage.OnDamaged += info => events++;
			victim.VehicleDamage.OnVehicleContact += info => events++;
			// While set, neither body damage, contact reports nor wheel-part wear happen.
			victim.VehicleDamage.IsInvincible = true;

			Host.Collide(victim.gameObject, attacker.gameObject, Speed20);
			Host.Collide(victim.WheelData[0].Collider, attacker.collider, Speed20);

			Assert.Equal(0, events);
			Assert.Equal(100f, victim.VehicleDamage.Health);
			Assert.Equal(100f, victim.WheelData[0].Part.Health);

			// Clearing the flag brings back the normal 4 damage.
			victim.VehicleDamage.IsInvincible = false;
			Host.Collide(victim.gameObject, attacker.gameObject, Speed20);
			Assert.Equal(96f, victim.VehicleDamage.Health, 3);
		}

		[Fact]
		public void EveryTouchOfAnotherVehicleIsReportedAsContact()
		{
			Host.Reset();
			DerbyCar victim = BuildCar("Victim");
			DerbyCar attacker = BuildCar("Attacker");
			List<DamageInformation> contacts = new List<DamageInformation>();
			victim.VehicleDamage.OnVehicleContact += contacts.Add;

			// At zero speed, the touch of the car is reported without damage. The wall touch is
			// not reported because the wall is no vehicle.
			Host.Collide(victim.gameObject, attacker.gameObject, Vector3.zero);
			Host.Collide(victim.gameObject, Obstacle("Wall"), Vector3.zero);

			DamageInformation contact = Assert.Single(contacts);
			Assert.Same(attacker, contact.Inflicter);
			Assert.NotNull(contact.Collision);
			Assert.Equal(100f, victim.VehicleDamage.Health);
		}

		// Job 2: a part worn by hits breaks off and is destroyed 5 s later.
		[Fact]
		public void BrokenStaticPartFallsOffAndIsDestroyedFiveSecondsLater()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");
			GameObject door = Child(car.gameObject, "Door");
			door.AddComponent<BoxCollider>();
			Collider wall = Obstacle("Wall").collider;
			// The first flag picks a jointed part and the second gives the part a mesh deformer,
			// as the later tests show.
			VehiclePart part = car.VehicleDamage.AddPart(door.transform, false, false);
			VehiclePart broken = null;
			part.OnPartBroke += p => broken = p;

			// Each hit costs the relative speed.
			Host.Collide(door.collider, wall, new Vector3(60f, 0f, 0f));
			// 100 - 60 = 40. The second hit of 60 empties it.
			Assert.Equal(40f, part.Health, 3);
			Assert.Null(broken);
			Host.Collide(door.collider, wall, new Vector3(60f, 0f, 0f));

			Assert.Same(part, broken);
			// A broken part is unparented and given a Rigidbody so it falls free.
			Assert.Null(door.transform.parent);
			Assert.NotNull(door.GetComponent<Rigidbody>());
			Host.Run(4.9f);
			// Uses == null because Unity's overloaded equality reports a destroyed object as null.
			// The door is still alive at 4.9 s and gone by 5.1 s.
			Assert.True(door != null);
			Host.Run(0.2f);
			Assert.True(door == null);
		}

		[Fact]
		public void AddPartRefusesMissingTargetsAndTargetsWithoutCollider()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");

			Assert.Null(car.VehicleDamage.AddPart(null, false, false));
			// The antenna has no collider, so no part is made.
			Assert.Null(car.VehicleDamage.AddPart(Child(car.gameObject, "Antenna").transform, false, false));
		}

		[Fact]
		public void StaticPartLosesItsJointsAndRigidbody()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");
			GameObject hood = Child(car.gameObject, "Hood");
			hood.AddComponent<BoxCollider>();
			hood.AddComponent<Rigidbody>();
			hood.AddComponent<FixedJoint>().connectedBody = car.rigidbody;

			// This overload sets the part's health, 30 here, instead of the 100 seen in the other
			// tests.
			VehiclePart part = car.VehicleDamage.AddPart(hood.transform, 30f, false, false);
			Host.Frame();

			Assert.IsType<StaticVehiclePart>(part);
			Assert.Equal(30f, part.Health);
			Assert.True(hood.GetComponent<Joint>() == null);
			Assert.True(hood.GetComponent<Rigidbody>() == null);
		}

		[Fact]
		public void JointedPartWearsAsItsJointsBreak()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");
			GameObject bumper = Child(car.gameObject, "Bumper");
			bumper.AddComponent<BoxCollider>();
			bumper.AddComponent<Rigidbody>();
			FixedJoint left = bumper.AddComponent<FixedJoint>();
			FixedJoint right = bumper.AddComponent<FixedJoint>();
			VehiclePart part = car.VehicleDamage.AddPart(bumper.transform, true, false);
			bool broke = false;
			part.OnPartBroke += p => broke = true;

			// Each of the two joints carries half of the 100 health, so the first break leaves 50
			// and the second breaks the part.
			Host.BreakJoint(left, 1000f);
			Assert.IsType<JointVehiclePart>(part);
			Assert.Equal(50f, part.Health, 3);

			Host.BreakJoint(right, 1000f);
			Assert.True(broke);
			Assert.Null(bumper.transform.parent);
			Host.Run(5.1f);
			Assert.True(bumper == null);
		}

		[Fact]
		public void HitOnAJointedPartIsProcessedAsAHitOnTheCar()
		{
			Host.Reset();
			GameObject bumper = null;
			DerbyCar car = BuildCar("Car", c =>
			{
				bumper = Child(c.gameObject, "Bumper");
				// Listing the bumper's collider with multiplier 1 makes hits on it count as hits
				// on the car.
				c.GetComponent<DerbyCarDamage>().Colliders.Add(new ColliderDamageModifier { Collider = bumper.AddComponent<BoxCollider>(), DamageMultiplier = 1f });
				bumper.AddComponent<Rigidbody>();
				bumper.AddComponent<FixedJoint>();
			});
			DerbyCar other = BuildCar("Other");
			// Added as a jointed part after the car woke.
			car.VehicleDamage.AddPart(bumper.transform, true, false);
			DamageInformation byVehicle = null;
			car.VehicleDamage.OnDamagedByVehicle += info => byVehicle = info;

			Host.Collide(bumper.collider, other.collider, Speed20);

			Assert.Equal(96f, car.VehicleDamage.Health, 3);
			Assert.Same(other, byVehicle.Inflicter);
		}

		// Job 3: a hit dents the mesh around it; Repair restores it.
		[Fact]
		public void HitDentsVerticesWithinTheRadiusAndRepairRestoresThem()
		{
			Host.Reset();
			GameObject panel = new GameObject("Panel");
			panel.AddComponent<BoxCollider>();
			// The contact lies on the panel's box nearest the pole, at (0.5, 0, 0).
			Vector3[] original = { new Vector3(0.5f, 0f, 0f), new Vector3(0.6f, 0f, 0f), new Vector3(-0.5f, 0f, 0f) };
			MeshFilter filter = MeshObject(panel, original);
			MeshDeformer deformer = panel.AddComponent<MeshDeformer>();
			// Zero noise makes the dent depths exact, and a MaxDeform of 1 never limits them here.
			deformer.DeformNoise = 0f;
			deformer.MaxDeform = 1f;
			GameObject pole = Obstacle("Pole");
			// With the pole at x = 1, the contact falls on the panel's face at x = 0.5.
			pole.transform.position = new Vector3(1f, 0f, 0f);

			// 10 m/s gives a force of 10 x 0.024 = 0.24, full at the contact and falling off to 0 at
			// the radius of 0.35.
			Host.Collide(panel.collider, pole.collider, new Vector3(-10f, 0f, 0f));

			// Vertex 0 is at the contact and moves the full 0.24: 0.5 - 0.24 = 0.26. Vertex 1 is
			// 0.1 away, so it moves 0.24 x (0.35 - 0.1) / 0.35. Vertex 2 is 1 away, outside the
			// radius, and stays put.
			Vector3[] dented = filter.mesh.vertices;
			Assert.Equal(0.26f, dented[0].x, 3);
			Assert.Equal(0.6f - 0.24f * 0.25f / 0.35f, dented[1].x, 3);
			Assert.Equal(-0.5f, dented[2].x);

			deformer.Repair();
			// Repair puts back the exact original positions.
			Assert.Equal(original, filter.mesh.vertices);
		}

		[Fact]
		public void DentsNeverGoDeeperThanMaxDeform()
		{
			Host.Reset();
			GameObject panel = new GameObject("Panel");
			panel.AddComponent<BoxCollider>();
			MeshFilter filter = MeshObject(panel, new Vector3(0.5f, 0f, 0f));
			MeshDeformer deformer = panel.AddComponent<MeshDeformer>();
			deformer.DeformNoise = 0f;
			// Two hits of 0.24 would move the vertex 0.48 in all. The cap keeps its total move
			// from the original at 0.1, leaving it at 0.4.
			deformer.MaxDeform = 0.1f;
			GameObject pole = Obstacle("Pole");
			pole.transform.position = new Vector3(1f, 0f, 0f);

			Host.Collide(panel.collider, pole.collider, new Vector3(-10f, 0f, 0f));
			Host.Collide(panel.collider, pole.collider, new Vector3(-10f, 0f, 0f));

			Assert.Equal(0.4f, filter.mesh.vertices[0].x, 3);
		}

		[Fact]
		public void SlowHitsLeaveNoDent()
		{
			Host.Reset();
			GameObject panel = new GameObject("Panel");
			panel.AddComponent<BoxCollider>();
			MeshFilter filter = MeshObject(panel, new Vector3(0.5f, 0f, 0f));
			panel.AddComponent<MeshDeformer>();
			GameObject pole = Obstacle("Pole");
			pole.transform.position = new Vector3(1f, 0f, 0f);

			// 4 m/s gives a force of 0.096, under the threshold of 0.1.
			Host.Collide(panel.collider, pole.collider, new Vector3(-4f, 0f, 0f));

			// An exact check, since the vertex must not move at all.
			Assert.Equal(0.5f, filter.mesh.vertices[0].x);
		}

		[Fact]
		public void DeformerWithoutMeshDisablesItself()
		{
			Host.Reset();
			GameObject panel = new GameObject("Panel");
			// The mesh filter has no mesh. The object is active, so the deformer wakes on
			// AddComponent and turns itself off.
			panel.AddComponent<MeshFilter>();

			Assert.False(panel.AddComponent<MeshDeformer>().enabled);
		}

		[Fact]
		public void DeformingVisualsGiveBodyMeshesAndPartsDeformersWithTheirSettings()
		{
			Host.Reset();
			MeshFilter body = null;
			DerbyCar car = BuildCar("Car", c =>
			{
				body = MeshObject(Child(c.gameObject, "Body"), Vector3.zero);
				DerbyCarVisuals visuals = c.GetComponent<DerbyCarVisuals>();
				visuals.BodyMeshes = new[] { body };
				// Deforming is switched on with radius 0.5 in setup, so it applies when the car
				// wakes.
				visuals.DeformMeshes = true;
				visuals.DeformRadius = 0.5f;
			});
			GameObject fender = Child(car.gameObject, "Fender");
			fender.AddComponent<BoxCollider>();
			MeshObject(fender, Vector3.zero);
			GameObject mirror = Child(car.gameObject, "Mirror");
			mirror.AddComponent<BoxCollider>();

			// The fender asks for a deformer and gets the visuals' radius. The mirror does not ask
			// and gets none.
			car.VehicleDamage.AddPart(fender.transform, false, true);
			car.VehicleDamage.AddPart(mirror.transform, false, false);

			Assert.Equal(0.5f, body.GetComponent<MeshDeformer>().DeformRadius);
			Assert.Equal(0.5f, fender.GetComponent<MeshDeformer>().DeformRadius);
			Assert.Null(mirror.GetComponent<MeshDeformer>());
		}

		// Job 4: upgrade levels add up and apply to the car.
		[Fact]
		public void UpgradesAddUpAndApplyToTheCar()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");
			car.Configurator.UpgradeLevels = new UpgradeLevels { Engine = 1 };

			// Levels add field by field: Engine 1 + 2 = 3, with Armor 2, Brakes 1 and Wheels 1.
			car.Configurator.UpgradeLevels += new UpgradeLevels { Armor = 2, Brakes = 1, Engine = 2, Wheels = 1 };
			car.Configurator.ApplyUpgrades();
			car.MotorInput = 1f;
			// One frame lets the motor input reach the wheel colliders.
			Host.Frame();

			// 400 base plus 40 for each of the 3 engine levels gives 520 at full input.
			Assert.Equal(400f + 3 * 40f, car.WheelData[0].Collider.motorTorque);
			Assert.Equal(1500f + 100f, car.BrakeTorque);
			// Two armor levels give an armor of 20.
			Assert.Equal(20f, car.VehicleDamage.Armor);
			// One wheel level raises wheel part health from 100 to 120.
			Assert.Equal(120f, car.WheelData[3].Part.Health);
		}

		[Fact]
		public void InputsDriveAndBrakeEveryWheelAndTheFrontPairSteers()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");

			car.MotorInput = -0.5f;
			car.BrakeInput = 1f;
			car.SteerInput = 0.5f;
			Host.Frame();

			foreach (WheelData wheel in car.WheelData)
			{
				// Half reverse input gives -0.5 x 400 = -200 on every wheel. Full brake input
				// gives the whole 1500.
				Assert.Equal(-200f, wheel.Collider.motorTorque);
				Assert.Equal(1500f, wheel.Collider.brakeTorque);
			}
			// Only the front pair steers: wheel 1 turns 15 degrees at half input, and rear wheel 2
			// stays at 0.
			Assert.Equal(15f, car.WheelData[1].Collider.steerAngle);
			Assert.Equal(0f, car.WheelData[2].Collider.steerAngle);
		}

		[Fact]
		public void WornOutWheelBreaksStopsWorkingAndIsRepaired()
		{
			Host.Reset();
			DerbyCar car = BuildCar("Car");
			WheelData rear = car.WheelData[2];
			Collider wall = Obstacle("Wall").collider;
			WheelPart brokenPart = null;
			AdvancedCar owner = null;
			car.VehicleDamage.OnWheelBroken += (part, c) =>
			{
				brokenPart = part;
				owner = c;
			};

			Host.Collide(rear.Collider, wall, new Vector3(60f, 0f, 0f));
			// Wheel parts start at 100, so a 60 m/s hit leaves 40 and the next one breaks the
			// wheel.
			Assert.Equal(40f, rear.Part.Health, 3);
			Host.Collide(rear.Collider, wall, new Vector3(60f, 0f, 0f));

			Assert.True(rear.IsBroken);
			Assert.Same(rear.Part, brokenPart);
			Assert.Same(car, owner);
			// A broken wheel's collider is disabled, and the car body's health is untouched.
			Assert.False(rear.Collider.enabled);
			Assert.Equal(100f, car.VehicleDamage.Health);
			// One broken wheel still leaves the car grounded. Zeroing every wheel part's health
			// directly makes it ungrounded.
			Assert.True(car.IsGrounded);
			foreach (WheelData wheel in car.WheelData)
			{
				wheel.Part.Health = 0f;
			}
			Assert.False(car.IsGrounded);

			// After repair the wheel works again. Another 60 hit leaving 40 shows its health went
			// back to 100.
			car.VehicleDamage.RepairWheels();
			Assert.False(rear.IsBroken);
			Assert.True(rear.Collider.enabled);
			Assert.True(car.IsGrounded);
			Host.Collide(rear.Collider, wall, new Vector3(60f, 0f, 0f));
			Assert.Equal(40f, rear.Part.Health, 3);
		}
	}
}

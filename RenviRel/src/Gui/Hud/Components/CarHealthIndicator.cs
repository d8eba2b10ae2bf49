/*
 * Floats a colored health marker above each registered derby car in the GUI layer. Registering and
 * unregistering keep a list of car AIs and a matching sprite for each AI. Every Update projects
 * each car's position through the main camera and places its sprite at the same viewport point in
 * front of the GUI camera. The sprite is hidden when the car is behind the camera or broken.
 */
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.AI.Profiles;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	public class CarHealthIndicator : MonoBehaviour
	{
		private List<DerbyCarAI> carAIs;
		private Dictionary<DerbyCarAI, SpriteRenderer> spriteRenderersByCarAI;

		public float VerticalOffset = 1.5f;
		public Vector3 HealthIndicatorScale = new Vector3(.25f, .25f, .25f);

		private void Awake()
		{
			this.carAIs = new List<DerbyCarAI>();
			this.spriteRenderersByCarAI = new Dictionary<DerbyCarAI, SpriteRenderer>();
		}

		private void Update()
		{
			if (this.carAIs == null)
				return;

			this.DrawHealthIndicators();
		}

		private SpriteRenderer CreateIndicator(DriverProfile driverProfile)
		{
			var gObject = new GameObject("HealthIndicator");
			var guiManager = Manager<GuiManager>.Instance;
			gObject.layer = guiManager.GuiLayer;
			var spriteRenderer = gObject.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = driverProfile.IndicatorSprite;
			spriteRenderer.transform.parent = this.transform;

			return spriteRenderer;
		}
		
		public void DrawHealthIndicators()
		{
			for(int i = 0; i < this.carAIs.Count; i++)
			{
				// Get stuff
				var carAI = this.carAIs[i];
				var car = carAI.Car;
				var damage = car.VehicleDamage;
				// Every car in the list must have been registered, since the dictionary lookup
				// throws for a missing key.
				var indicator = this.spriteRenderersByCarAI[carAI];

				// Position
				var worldPosition = carAI.transform.position + Vector3.up * this.VerticalOffset;
				var viewportPoint = Camera.main.WorldToViewportPoint(worldPosition);

				// Don't draw if behind camera or broken
				if (viewportPoint.z < 0.0f || damage.IsBroken)
					indicator.renderer.enabled = false;
				else
				{
					indicator.renderer.enabled = true;

					// Project onto gui camera plane
					viewportPoint.z = 1.0f;

					var guiCamera = Manager<GuiManager>.Instance.GuiCamera;

					// Color
					float healthRatio = damage.Health / damage.MaxHealth;
					// Red falls and green rises with health; at half health the color is (0.5,
					// 0.5, 0).
					indicator.color = new Color(Mathf.Lerp(1.0f, 0.0f, healthRatio), Mathf.Lerp(0.0f, 1.0f, healthRatio), 0.0f);

					indicator.transform.localScale = this.HealthIndicatorScale;
					indicator.transform.position = guiCamera.ViewportToWorldPoint(viewportPoint);
				}
			}	
		}

		public void RegisterCar(DerbyCarAI carAI)
		{
			this.carAIs.Add(carAI);
			this.spriteRenderersByCarAI[carAI] = this.CreateIndicator(carAI.DriverProfile);
		}

		public void UnregisterCar(DerbyCarAI carAI)
		{
			// Unknown AIs are ignored; otherwise the sprite object is destroyed and both entries
			// are removed.
			if (this.carAIs.Contains(carAI))
			{
				this.carAIs.Remove(carAI);
				var indicator = this.spriteRenderersByCarAI[carAI];
				GameObject.Destroy(indicator.gameObject);
				this.spriteRenderersByCarAI.Remove(carAI);
			}
		}

	}
}

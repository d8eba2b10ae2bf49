/*
 * Draws a top-down minimap on the GUI camera: a level image scaled into a viewport rectangle, plus
 * one arrow sprite per tracked car that is moved and turned every frame. Awake creates a Content
 * child at the viewport point and reads the level bounds. SetLevelImage then sizes and anchors the
 * image and derives the world-to-map scale that ConfigureArrow uses. RegisterCar adds coloured
 * arrows and SetPlayerCar adds a white one, and drawing waits until a player car exists.
 */
using UnityEngine;

using System.Collections.Generic;

using ZalvaTor.Props.Vehicles.Cars.BaseCar;

using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;

namespace RenviRel.Gui.Hud.Components
{
	public class Minimap : MonoBehaviour
	{
		/// <summary>
		/// Viewport coordinates of the map's anchor point; z is the distance from the GUI camera
		/// that is passed to ViewportToWorldPoint.
		/// </summary>
		public Vector3	ViewportPosition = new Vector3(0.05f, 0.65f, 1f);
		/// <summary>
		/// Only y is read: the level image is scaled so its height spans this fraction of the
		/// viewport, and its width follows the sprite's aspect ratio.
		/// </summary>
		public Vector2	ViewportSize = new Vector2(0.25f, 0.25f);
		/// <summary>
		/// Selects which image corner is placed at ViewportPosition: (0,0) puts the top-left corner
		/// there and (1,1) the bottom-right corner.
		/// </summary>
		public Vector2	ViewportAnchor = Vector2.zero;
		public Vector3	ArrowScale = new Vector3(0.3f, 0.3f, 0.3f);
		
		Vector3	worldPosition;
		
		public Color	BrokenColor = new Color(6.219512f, 6.219512f, 6.219512f);
		/// <summary>
		/// Set by SetLevelImage and zero until then, so every arrow sits at the map centre before
		/// that call; its x and z scale world x and z.
		/// </summary>
		Vector3	minimapContentScale;
		
		public Sprite	ArrowSprite;
		
		/// <summary>
		/// Autodetect level size from ground's bounds.
		/// </summary>
		public bool		AutodetectLevelSize = true;
		
		/// <summary>
		/// IF <see cref="AutodetectLevelSize"/> == false, specify level size manually.
		/// </summary>
		public Vector3	LevelSize;
		Bounds 	levelBounds;

		/// <summary>
		/// Indexed by the list count after adding, so with the defaults the first registered car
		/// gets index 1 (yellow), and from the eighth car on GetColor returns a random colour.
		/// </summary>
		public Color[]	Colors = new[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.black, Color.magenta, Color.grey };
		
		SpriteRenderer	levelImageRenderer;
		
		Car					playerCar;
		List<Car>				cars;
		Dictionary<Car, SpriteRenderer>	spriteRenderersByCar;

		public Car PlayerCar
		{
			get
			{
				return playerCar;
			}
			set
			{
				SetPlayerCar(value);
			}
		}
		
		Transform contentRoot;
		
		void Awake()
		{
			cars				 = new List<Car>();
			spriteRenderersByCar = new Dictionary<Car, SpriteRenderer>();
			
			var rootContent = new GameObject("Content");
			contentRoot = rootContent.transform;
			contentRoot.parent = transform;
			contentRoot.localRotation = Quaternion.identity;
			
			var camera = Manager<GuiManager>.Instance.GuiCamera;
			worldPosition = camera.ViewportToWorldPoint(ViewportPosition);

			contentRoot.transform.position = worldPosition;
			
			ResetLevelSize();
		
			var levelImageContent = new GameObject("LevelImage");
			levelImageContent.transform.parent = contentRoot;
			levelImageContent.transform.localPosition = Vector3.zero;
			levelImageContent.layer = Manager<GuiManager>.Instance.GuiLayer;
			levelImageRenderer = levelImageContent.AddComponent<SpriteRenderer>();
		}

		void Update()
		{
			// Draw always draws the player arrow, so it needs a player car.
			if (cars == null || playerCar == null)
				return;

			Draw();
		}
		
		[ContextMenu("Reset level size")]
		void ResetLevelSize()
		{
			var worldManager = Manager<WorldManager>.Instance;
			
			// Ground bounds keep their own centre, while a manual LevelSize is centred on the
			// world origin.
			if (AutodetectLevelSize && worldManager.Ground != null)
			{
				levelBounds = worldManager.Ground.bounds;
				LevelSize = levelBounds.size;
			}
			else
			{
				levelBounds = new Bounds(Vector3.zero, LevelSize);
			}
		}

		Color GetColor(int carIndex)
		{
			if (carIndex > Colors.Length - 1)
				return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
				
			return Colors[carIndex];
		}

		/// <summary>
		/// Sets player car.
		/// Player car registration lets the minimap style the player different than other cars.
		/// </summary>
		public void SetPlayerCar(Car car)
		{
			// The arrow of a player car set before goes.
			if (playerCar != null)
				Destroy(spriteRenderersByCar[playerCar].gameObject);
			playerCar = car;
			spriteRenderersByCar[car] = CreateIndicator(Color.white);
		}

		SpriteRenderer CreateIndicator(Color color)
		{
			var arrowContent = new GameObject("CarArrow");
			arrowContent.transform.parent = contentRoot;
			arrowContent.transform.localPosition = Vector3.zero;
			arrowContent.transform.localScale = ArrowScale;
			
			var guiManager = Manager<GuiManager>.Instance;
			arrowContent.layer = guiManager.GuiLayer;

			var spriteRenderer = arrowContent.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = ArrowSprite;
			spriteRenderer.color  = color;
			return spriteRenderer;
		}

		public void SetLevelImage(Sprite image)
		{
			Camera camera = Manager<GuiManager>.Instance.GuiCamera;
			Vector3 viewportMinWorld = camera.ViewportToWorldPoint(Vector3.zero);
			Vector3 viewportMaxWorld = camera.ViewportToWorldPoint(ViewportSize);
			Vector3 viewportDistanceWorld = viewportMaxWorld - viewportMinWorld;
			
			Vector3 levelImageSize = image.bounds.size;
			
			// Heights alone set a uniform scale: a viewport 4 world units tall and a sprite 8
			// units tall give 0.5.
			float scaleValue = viewportDistanceWorld.y / levelImageSize.y;
			
			Vector3 scale = new Vector3(scaleValue, scaleValue, scaleValue);
			
			levelImageRenderer.sprite = image;
			levelImageRenderer.transform.localScale = scale;

			ResetPosition();
			
			Vector3 s1 = levelBounds.size;
			Vector3 s2 = levelImageRenderer.bounds.size;
			// Level x maps to image width and level z to image height. A 200 by 200 level shown as
			// a 2 by 2 image gives 0.01, so a car 50 units along +x and 30 units along -z from the
			// centre lands at (0.5, -0.3).
			minimapContentScale = new Vector3(s2.x / s1.x, 1, s2.y / s1.z);
		}
		
		void ResetPosition()
		{
			Bounds bounds = levelImageRenderer.bounds;
			transform.position = worldPosition;
			
			// Offsetting by half the image size puts its left and top edges at worldPosition when
			// the anchor is 0; an anchor of 1 on an axis shifts by the full size, so the opposite
			// edge sits there instead.
			Vector3 childPosition = new Vector3(worldPosition.x + bounds.extents.x, worldPosition.y - bounds.extents.y, worldPosition.z);
			contentRoot.transform.position = new Vector3(
				Mathf.Lerp(childPosition.x, childPosition.x - bounds.size.x, ViewportAnchor.x),
				Mathf.Lerp(childPosition.y, childPosition.y + bounds.size.y, ViewportAnchor.y),
				worldPosition.z);
			
			levelImageRenderer.transform.localPosition = new Vector3(0, 0, 1.5f);
		}
		
		void Draw()
		{
			for (int i = 0; i < cars.Count; i++)
			{
				var car = cars[i];
				var renderer = spriteRenderersByCar[car];

				if (car.VehicleDamage.IsBroken)
					renderer.color = Color.gray;

				ConfigureArrow(car);
			}
			
			ConfigureArrow(PlayerCar);
		}

		void ConfigureArrow(Car car)
		{
			var renderer = spriteRenderersByCar[car];

			if (car.VehicleDamage.IsBroken)
				renderer.color = BrokenColor;

			Vector3 convertedPosition = car.transform.position - levelBounds.center;
			convertedPosition.Scale(minimapContentScale);

			renderer.transform.localPosition = new Vector3(convertedPosition.x, convertedPosition.z, 0);
			
			float yEulerAngle = car.transform.rotation.eulerAngles.y;
			renderer.transform.localRotation = Quaternion.Euler(0, 0, -yEulerAngle);
		}

		public void RegisterCar(Car car)
		{
			cars.Add(car);
			spriteRenderersByCar[car] = CreateIndicator(GetColor(cars.Count));
		}

		public void UnregisterCar(Car car)
		{
			// Ignores unknown cars, including a car added only through SetPlayerCar.
			if (!cars.Contains(car))
				return;

			cars.Remove(car);
			var renderer = spriteRenderersByCar[car];
			Destroy(renderer.gameObject);
			spriteRenderersByCar.Remove(car);
		}
	}
}

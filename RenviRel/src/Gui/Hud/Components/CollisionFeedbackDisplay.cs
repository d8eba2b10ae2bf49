/*
 * Shows queued collision messages with reward money and an optional wrecked icon in a banner at
 * the top of the GUI. Awake computes an off-screen start just above the top edge and an end at
 * ViewportPosition. Update takes the next queued message and starts a chain of coroutines on the
 * derby game mode. The chain slides the banner in and waits IdleTime, then flips to each further
 * queued message with another wait. It then slides out and clears its state so the next message
 * can start.
 */
using System.Collections;
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	public class CollisionFeedbackDisplay : MonoBehaviour
	{
		public TextMesh TextMessage;
		public TextMesh TextRewardMoney;
		public SpriteRenderer SpriteRendererWrecked;
		public SpriteRenderer Background;

		public float MoveSpeed = 5.0f;
		public float IdleTime = 1.5f;
		public float FlipSpeed = 10.0f;
		public float MovementDeadzone = 0.05f;
		public Vector3 ViewportPosition = new Vector3(0.5f, 0.88f, 1.0f);

		private Vector3 worldStartPosition;
		private Vector3 worldEndPosition;

		/// <summary>
		/// Nullable so that having no message shown is distinct from any message value; together
		/// with displayCoroutine it marks whether the banner is busy.
		/// </summary>
		private CollisionFeedbackMessage? currentMessage;
		private Queue<CollisionFeedbackMessage> pendingMessages = new Queue<CollisionFeedbackMessage>();

		private Coroutine displayCoroutine;

		public Bounds Bounds { get { return this.Background.bounds; } }

		private enum State
		{
			MoveIn,
			Idle,
			MoveOut,
		}

		private DerbyGameMode derbyGameMode
		{
			get
			{
				var gameModeManager = Manager<GameModeManager>.Instance;

				return gameModeManager.GameMode as DerbyGameMode;
			}
		}
		
		
		private void Awake()
		{
			var guiManager = Manager<GuiManager>.Instance;
			var camera = guiManager.GuiCamera;

			// Start position (viewport)
			
			var topWorldPoint = camera.ViewportToWorldPoint(new Vector3(this.ViewportPosition.x, 1.0f, this.ViewportPosition.z));
			this.transform.position = topWorldPoint;

			// Raising by the distance from the pivot to the bottom of the background puts the
			// banner's lower edge on the top of the viewport, fully out of view.
			var minOffset = this.transform.position.y - this.Bounds.min.y;

			this.worldStartPosition = this.transform.position;
			this.worldStartPosition.y += minOffset;
			this.transform.position = this.worldStartPosition;

			// End position (viewport)

			this.worldEndPosition = camera.ViewportToWorldPoint(this.ViewportPosition);
		}
				
		private void Update()
		{
			if (!this.currentMessage.HasValue && this.pendingMessages.Count > 0)
				this.currentMessage = this.pendingMessages.Dequeue();

			// The handle becomes null again only when the slide out finishes, so one chain runs at
			// a time. The coroutines run on the game mode object, so their lifetime follows that
			// object rather than this one.
			if (this.currentMessage != null && this.displayCoroutine == null)
				this.displayCoroutine = this.derbyGameMode.StartCoroutine(this.UpdateMoveIn());
		}

		private IEnumerator UpdateMoveIn()
		{
			this.UpdateVisuals();

			// Each run starts from the off-screen start, since the last slide out left the banner
			// one unit higher.
			this.transform.position = this.worldStartPosition;

			yield return this.derbyGameMode.StartCoroutine(this.LerpToPosition(this.worldEndPosition));

			yield return this.derbyGameMode.StartCoroutine(this.UpdateIdle());
		}

		private IEnumerator UpdateIdle()
		{
			yield return new WaitForSeconds(this.IdleTime);

			// Messages queued during the wait are shown in turn by flipping in place without
			// leaving the screen.
			while (this.pendingMessages.Count > 0)
			{
				yield return this.derbyGameMode.StartCoroutine(this.UpdateFlip());

				yield return new WaitForSeconds(this.IdleTime);
			}

			yield return this.derbyGameMode.StartCoroutine(this.UpdateMoveOut());
		}

		private IEnumerator UpdateMoveOut()
		{
			var exitPosition = this.worldStartPosition + new Vector3(0, 1f, 0);
			yield return this.derbyGameMode.StartCoroutine(this.LerpToPosition(exitPosition));

			this.currentMessage = null;
			this.displayCoroutine = null;
		}

		private IEnumerator UpdateFlip()
		{
			// Squeezes the x scale toward 0.1 and stops below 0.11, swaps in the next message
			// while the banner is edge-on, then widens it back until it is above 0.98.
			while (this.transform.localScale.x > 0.11f)
			{
				var scale = this.transform.localScale;
				scale.x = Mathf.Lerp(scale.x, 0.1f, Time.deltaTime * this.FlipSpeed);
				this.transform.localScale = scale;
				yield return null;
			}

			this.currentMessage = this.pendingMessages.Dequeue();
			this.UpdateVisuals();

			while (this.transform.localScale.x < 0.98f)
			{
				var scale = this.transform.localScale;
				scale.x = Mathf.Lerp(scale.x, 1.0f, Time.deltaTime * this.FlipSpeed);
				this.transform.localScale = scale;
				yield return null;
			}
		}

		private IEnumerator LerpToPosition(Vector3 position)
		{
			while (Vector3.Distance(this.transform.position, position) > this.MovementDeadzone)
			{
				// Each frame covers deltaTime times MoveSpeed of the remaining distance, about 8
				// percent at speed 5 and 60 frames per second, and it stops within
				// MovementDeadzone.
				this.transform.position = Vector3.Lerp(this.transform.position, position, Time.deltaTime * this.MoveSpeed);
				yield return null;
			}
		}

		public void EnqueueMessage(string message, int rewardMoney, bool isWreckedMessage)
		{
			var msg = new CollisionFeedbackMessage(message, rewardMoney, isWreckedMessage);
			this.EnqueueMessage(msg);
		}
		
		public void EnqueueMessage(CollisionFeedbackMessage msg)
		{
			this.pendingMessages.Enqueue(msg);
		}

		private void SetVisuals(CollisionFeedbackMessage msg)
		{
			this.TextMessage.text = msg.Message;
			this.TextRewardMoney.text = msg.RewardMoney.ToString();
			this.SpriteRendererWrecked.gameObject.SetActive(msg.IsWreckedMessage);
		}

		private void UpdateVisuals()
		{
			if (this.currentMessage == null)
				return;

			var message = this.currentMessage.Value;
			this.SetVisuals(message);
		}

		[ContextMenu("Test")]
		private void DeveloperTest()
		{
			this.EnqueueMessage("Test", Random.Range(200, 500), true);
		}

		public struct CollisionFeedbackMessage
		{
			public string Message;
			public int RewardMoney;
			public bool IsWreckedMessage;

			public CollisionFeedbackMessage(string message, int rewardMoney, bool isWreckedMessage)
			{
				this.Message = message;
				this.RewardMoney = rewardMoney;
				this.IsWreckedMessage = isWreckedMessage;
			}
		}
	}
}

using System;
using UnityEngine;

namespace RenviRel.Gameplay
{
	/// <summary>
	/// Encapsulates the logic for tracking a score with an optional buffer amount that leads to a final score. Buffers are usefull to show
	/// score progress, e.g. to show the player that the buffered score summary will count towards. The player is then exicited to get a 
	/// higher score, thus keep playing/doing tricks.
	/// </summary>
	public class ScoreTracker
	{
		/// <summary>
		/// Score = scoreWithoutBuffer + scoreBuffer * scoreMultiplier. The buffer is shown as a
		/// pending bonus and folded in after the delay.
		/// </summary>
		private int scoreWithoutBuffer;
		private int scoreBuffer;
		private float scoreBufferFlushDelay = 2.0f;
		private float currentScoreBufferFlushDelayTime;
		private int scoreMultiplier = 1;

		public bool ResetMultiplierAfterBufferFlush;

		public Action<int> OnScoreChanged;
		public Action<int> OnScoreBufferChanged;
		public Action<int> OnMultiplierChanged;

		public int ScoreWithoutBuffer
		{
			get
			{
				return scoreWithoutBuffer;
			}
		}

		public int Score
		{
			get
			{
				return CalculateScore();
			}
			set
			{
				SetScore(value);
			}
		}

		private int ScoreBuffer
		{
			get
			{
				return scoreBuffer;
			}
			set
			{
				SetScoreBuffer(value);
			}
		}

		public float ScoreBufferFlushDelay
		{
			get
			{
				return scoreBufferFlushDelay;
			}
			set
			{
				scoreBufferFlushDelay = value;
			}
		}
		
		/// <summary>
		/// The multiplier on the buffered score that's added to the score on buffer flush.
		/// </summary>
		public int ScoreMultiplier
		{
			get
			{
				return scoreMultiplier;
			}
			set
			{
				SetMultiplier(value);
			}
		}

		public void Update()
		{
			UpdateScore();
		}

		/// <summary>
		/// The timer runs only while the buffer is non-zero. Each change to the buffer restarts it,
		/// so a flush happens scoreBufferFlushDelay seconds after the last change.
		/// </summary>
		private void UpdateScore()
		{
			if (ScoreBuffer == 0)
				return;
			currentScoreBufferFlushDelayTime += Time.deltaTime;
			if (currentScoreBufferFlushDelayTime >= scoreBufferFlushDelay)
			{
				FlushScoreBuffer();
			}
		}

		/// <summary>
		/// Adds the score buffer to the shown score. This is the moment the gamer sees the bonus applied so it might need some effect.
		/// </summary>
		private void FlushScoreBuffer()
		{
			// Bakes the multiplied buffer into the base score. Example: base 100, buffer 50,
			// multiplier 3 gives 250, and the buffer becomes 0.
			SetScore(CalculateScore(), false);
			SetScoreBuffer(0);
			if (ResetMultiplierAfterBufferFlush)
			{
				SetMultiplier(1);
			}
		}

		/// <summary>
		/// Sets the Score
		/// </summary>
		/// <param name="score">Score.</param>
		public void SetScore(int score)
		{
			SetScore(score, true);
		}

		/// <summary>
		/// Sets the Score
		/// </summary>
		/// <param name="score">Score.</param>
		/// <param name="useScoreBuffer">Uses buffer when true.</param>
		public void SetScore(int score, bool useScoreBuffer)
		{
			if (useScoreBuffer)
			{
				// The buffer is multiplied, so it takes the difference divided by the multiplier;
				// what does not divide goes straight to the score.
				var diff = score - Score;
				scoreWithoutBuffer += diff % ScoreMultiplier;
				AddScore(diff / ScoreMultiplier);
			}
			else
			{
				SetScoreBuffer(0);
				scoreWithoutBuffer = score;
				SafeFire(OnScoreChanged, scoreWithoutBuffer);
			}
		}

		private void SetScoreBuffer(int score)
		{
			scoreBuffer = score;
			currentScoreBufferFlushDelayTime = 0.0f;
			SafeFire(OnScoreBufferChanged, ScoreBuffer);
		}

		public void SetMultiplier(int scoreMultiplier)
		{
			this.scoreMultiplier = scoreMultiplier;
			SafeFire(OnMultiplierChanged, this.scoreMultiplier);
			// Re-sets the buffer to fire OnScoreBufferChanged and restart the flush timer when the
			// multiplier changes.
			SetScoreBuffer(scoreBuffer);
		}

		public void AddScore(int score)
		{
			ScoreBuffer += score;
		}

		private void SafeFire(Action<int> handler, int val)
		{
			if (handler != null)
			{
				handler(val);
			}
		}

		public string GetScoreBufferText()
		{
			var text = string.Empty;

			// Only positive buffers produce text, so the "-" branch below never applies.
			if (ScoreBuffer > 0)
			{
				string scoreBufferText = ScoreBuffer > 0 ? "+" : "-";
				scoreBufferText += ScoreBuffer.ToString();
				
				text += scoreBufferText;

				if (ScoreMultiplier > 1)				
				{
					text += " x" + ScoreMultiplier;
				}
			}
			return text;
		}

		private int CalculateScore()
		{
			return scoreWithoutBuffer + (scoreBuffer * scoreMultiplier);
		}
	}
}

/*
 * Game-over screen for a derby run. When stacked, it fills the position, the rank and crash money
 * and the XP texts from the inherited gameMode and its Rewards. It then keeps a ranking list in
 * step with gameMode.Rankings. Each Update calls UpdateRankings, which clones the text template
 * under RankingsRoot only for cars added to the rankings since the last call. The size of
 * rankingEntries is the count of rankings already shown, and no entry is ever removed here.
 */
using System.Collections.Generic;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using UnityEngine;
using RenviRel.Gameplay.GameModes.Derby;

namespace RenviRel.Gui.Menus
{
	public class GeneralGameOverMenu : GameOverMenu
	{
		public TextMesh TextPosition;
		public TextMesh TextRankMoney;
		public TextMesh TextCrashMoney;
		public TextMesh TextXPGained;
		public Button ButtonRestart;
		public Button ButtonHome;
		public Button ButtonNext;
		
		public GuiComponent RankingsRoot;
		public TextMesh RankingsEntryTemplate;
		
		private List<TextMesh> rankingEntries = new List<TextMesh>();

		protected override void Awake()
		{
			base.Awake();

			ButtonRestart.OnClicked += OnButtonRestartClicked;
			ButtonHome.OnClicked += OnButtonHomeClicked;
			ButtonNext.OnClicked += OnButtonNextClicked;
		}

		private void OnButtonNextClicked (GuiComponent sender)
		{
			SafeActivateMenu<MissionSelectMenu>();
		}

		public override void OnStacked()
		{
			base.OnStacked();
			
			DerbyGameMode.PlayerRewards rewards = gameMode.Rewards;
			TextPosition.text = gameMode.FindPositionInRankings(gameMode.PlayerCar).ToString();
			
			TextRankMoney.text = rewards.CompletionMoney.ToString();
			TextCrashMoney.text = rewards.CrashMoney.ToString();
			TextXPGained.text = rewards.XPGained.ToString();

			UpdateRankings();
		}

		protected override void Update()
		{
			base.Update();			
			UpdateRankings();
		}
		
		void UpdateRankings()
		{
			List<AdvancedCar> currentRankings = gameMode.Rankings;
			
			// Only the tail beyond what is shown is new: with 5 ranked cars and 3 entries this
			// gives 2, startIndex becomes 3, and cars 3 and 4 are added.
			int nrMissingRankings = currentRankings.Count - rankingEntries.Count;
			if (nrMissingRankings <= 0)
			{
				// Nothing to do.
				return;
			}
			
			// Add new entries for finished cars.
			int startIndex = currentRankings.Count - nrMissingRankings;
			for (int i = startIndex; i < startIndex + nrMissingRankings; i++)
			{
				AdvancedCar car = currentRankings[i];
				AddRanking(car.name);
			}
		}
		
		/// <summary>
		/// Editor context-menu action. Its names also go into rankingEntries, so UpdateRankings
		/// treats them as rankings that are already shown.
		/// </summary>
		[ContextMenu("Developer test rankings")]
		void DeveloperTestRankings()
		{
			var names = new List<string>() { "Yolo McSwaggerton", "M.D. Mantis Toboggan", "Rickety Cricket", "Giant Dad", "Obobobo", "The Love train" };
			SetRankings(names);
		}
		
		void SetRankings(List<string> names)
		{
			foreach (var name in names)
			{
				AddRanking(name);
			}
		}
		
		public void AddRanking(string name)
		{
			// Placement uses RankingsRoot's child count rather than rankingEntries, so any other
			// child under the root also shifts entries. For example, a root that already has 3
			// children puts the new clone at 3 × childrenSpacing.
			int nrOfEntries = RankingsRoot.transform.childCount;
			Vector3 entryOffset = RankingsRoot.childrenSpacing;
			
			TextMesh clone = (TextMesh) Instantiate(RankingsEntryTemplate);
			clone.transform.parent = RankingsRoot.transform;
			clone.transform.localScale = Vector3.one;
			clone.transform.localPosition = entryOffset * nrOfEntries;
			clone.text = name;
			clone.gameObject.SetActive(true);
			
			rankingEntries.Add(clone);
			
			Debug.Log("Added ranking: " + name);
		}
	}
}

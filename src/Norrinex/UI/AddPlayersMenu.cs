/*
 * Runs the lobby where players join, CPU players are added and removed, and a match is started.
 * Start builds eight player slots under two row parents and subscribes to menu and arena events.
 * Each enabled Tick reads every controller: unbound controllers can join or hold Back to cancel,
 * and Start (with everyone ready) begins a timed scene transition. After that, a matching press
 * once the arena has loaded starts the match. Tick then brings the slots in line with the shared
 * player list. That list in the player-state singleton is the source of truth that Show and Tick
 * copy into the slots.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
	public class AddPlayersMenu : MenuController
	{
		/// <summary>
		/// Slot indices 0–3 go under the top row parent and 4–7 under the bottom one.
		/// </summary>
		private const int MAX_PLAYERS			 = 8;
		private const int MAX_PLAYERS_PER_ROW	 = 4;

		public AudioSource			StartMatchAudio;

		private SceneSingletonComponent		_sceneSingleton;
		private SpawnQueueSingletonComponent _spawnQueue;
		private PlayerStateSingletonComponent _playerStateSingleton;
		private MatchSingletonComponent		_matchSingleton;

		private GameObject			_playerSlotPrefab;
		private Transform			_playerSlotParentFirstRow;
		private Transform			_playerSlotParentSecondRow;

		private Image				_backButtonIcon;

		private GameObject			_xInputWarningText;
		private GameObject			_allPlayersReadyContinue;
		/// <summary>
		/// The starting _roundIndex of 3 selects 10 rounds.
		/// </summary>
		private readonly int[]		_roundsCountList		= {1, 3, 5, 10, 20, 40, 80, 160, 320, 640};
		/// <summary>
		/// Seconds that Back must be held to leave the menu. The back icon's alpha falls as 1 minus
		/// the held time, so after 0.5 s it is at 0.5.
		/// </summary>
		private const float			_holdTimeToCancelAdd	 = 1f;
		private int					_roundIndex				 = 3;
		private GameObject			_roundCountObject;
		private TextMeshProUGUI		_roundCountText;
		/// <summary>
		/// Set when Start is pressed and cleared 0.75 s of unscaled time later, when the first
		/// active scene is queued.
		/// </summary>
		private bool				_matchTransitionStarted;
		/// <summary>
		/// Set by ArenaLoadCompleteEvent and cleared when the match starts.
		/// </summary>
		private bool				_arenaHasLoaded;
		/// <summary>
		/// True from the Start press until a controller's input starts the match. While it is true,
		/// joining and leaving are ignored.
		/// </summary>
		private bool				_controlsScreenUp;
		private float				_transitionStartTime;
		private float				_backButtonHeldTime;
		private Color				_backButtonColor;

		private PlayerSlot[] _playerSlots = new PlayerSlot[MAX_PLAYERS];

		public override void Start()
		{
			base.Start();

			_sceneSingleton		= MonoSingleton<SceneSingletonComponent>.Instance;
			_spawnQueue			= MonoSingleton<SpawnQueueSingletonComponent>.Instance;
			_playerStateSingleton = MonoSingleton<PlayerStateSingletonComponent>.Instance;
			_matchSingleton		= MonoSingleton<MatchSingletonComponent>.Instance;
			_localizationSingleton = Singleton<LocalizationSingletonComponent>.Instance;

			// A missing prefab or missing parent is only logged, and setup carries on.
			_playerSlotPrefab = Resources.Load<GameObject>("PlayerSlot");

			if(_playerSlotPrefab == null)
			{
				Debug.LogError("No PlayerSlot prefab could be found in a Resources folder!");
			}

			_playerSlotParentFirstRow = transform.Find("Content/PlayerSlots/TopRow");
			_backButtonIcon = transform.Find("BackButton/Icon")?.GetComponent<Image>();

			if(_backButtonIcon != null)
			{
				_backButtonColor = _backButtonIcon.color;
			}

			_playerSlotParentSecondRow = transform.Find("Content/PlayerSlots/BottomRow");

			_xInputWarningText = transform.Find("WarningText").gameObject;
			_allPlayersReadyContinue = transform.Find("AllPlayersReadyStartContinue").gameObject;

			if(_playerSlotParentFirstRow == null || _playerSlotParentSecondRow == null)
			{
				Debug.LogError("Missing parent object for PlayerSlots!");
			}

			for(int i = 0; i < _playerSlots.Length; i++)
			{
				Transform parent = i < MAX_PLAYERS_PER_ROW ? _playerSlotParentFirstRow : _playerSlotParentSecondRow;

				GameObject playerSlotObject = Instantiate(_playerSlotPrefab, parent, false);
				PlayerSlot playerSlot = playerSlotObject.GetComponent<PlayerSlot>();

				if(playerSlot == null)
				{
					Debug.LogError("No PlayerSlot script found on " + playerSlotObject + "!");
				}
				else
				{
					_playerSlots[i] = playerSlot;
					playerSlot.Initialize();
				}
			}

			// Pushes the default round count into the match singleton before any player changes
			// it.
			_matchSingleton.RoundsPerMatch = _roundsCountList[_roundIndex];

			_roundCountObject = transform.Find("Title/Controls/Rounds/SignPanel").gameObject;

			if(_roundCountObject == null)
			{
				Debug.LogError("No RoundCount object found on" + gameObject.name + "!");
			}

			_roundCountText = transform.Find("Title/Controls/Rounds/SignPanel/RoundsText").GetComponent<TextMeshProUGUI>();

			if(_roundCountText == null)
			{
				Debug.LogError("No count text found to use for rounds per match!");
			}
			else
			{
				_roundCountText.text = "Rounds:   <sprite=12> " + _matchSingleton.RoundsPerMatch + " <sprite=13>";
			}

			// These subscriptions tie the menu's state to other screens. Both the main-menu and
			// backed-out events empty the slots.
			Singleton<EventManager>.Instance.Subscribe<ShowAddPlayersMenuEvent>(delegate (ShowAddPlayersMenuEvent eventArguments)
			{
				Show(false);
			});

			Singleton<EventManager>.Instance.Subscribe<ReenableAddPlayersMenuEvent>(delegate (ReenableAddPlayersMenuEvent eventArguments)
			{
				_enabled = true;
			});

			Singleton<EventManager>.Instance.Subscribe<BackedOutOfAddPlayersMenuEvent>(delegate (BackedOutOfAddPlayersMenuEvent eventArguments)
			{
				ClearPlayerSlots();
			});

			Singleton<EventManager>.Instance.Subscribe<ShowMainMenuEvent>(delegate (ShowMainMenuEvent eventArguments)
			{
				ClearPlayerSlots();
			});

			Singleton<EventManager>.Instance.Subscribe<ArenaLoadCompleteEvent>(ArenaLoaded);
		}

		public override void Tick()
		{
			if(!_enabled)
			{
				return;
			}

			// While _shownForOneFrame is false, Tick only sets it and returns, so no input is read
			// on that frame.
			if(!_shownForOneFrame)
			{
				_shownForOneFrame = true;
				return;
			}

			if(_matchTransitionStarted)
			{
				// Uses unscaled time because a PauseTimeEvent was broadcast on Start. For example,
				// a press at 10.0 s queues the scene on the first Tick at or after 10.75 s, then
				// the rest of the Tick runs.
				if(_transitionStartTime + 0.75f > Time.unscaledTime)
				{
					return;
				}
				_matchTransitionStarted = false;
				_sceneSingleton.CurrentSceneIndex = 0;
				_sceneSingleton.QueueNewScene(_sceneSingleton.ActiveScenes[0].LevelId);
			}

			for(int i = 0; i < _playerSlots.Length; i++)
			{
				_playerSlots[i].Tick();
			}

			for (int j = 0; j < _inputState.ControllerStates.Count; j++)
			{
				InputState inputState = _inputState.ControllerStates[j];

				// Once the arena has loaded behind the controls screen, any input from any
				// controller starts the match, fades back in and hides this menu.
				if(_arenaHasLoaded && _controlsScreenUp && !_matchTransitionStarted)
				{
					if(inputState.AnyInputDetected())
					{
						_controlsScreenUp = false;
						_arenaHasLoaded = false;
						Singleton<EventManager>.Instance.Broadcast(new StartNewMatchEvent());
						Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
						Hide(true);
					}
				}
				else if(!_controlsScreenUp)
				{
					// Only a controller not bound to a player drives the back-hold cancel. Its
					// hold time builds with scaled Time.deltaTime.
					if(!PlayerUtility.IsPlayer(inputState))
					{
						if(inputState.GetAction(Action.Back))
						{
							_backButtonHeldTime += Time.deltaTime;

							// Cancelling empties the player list and broadcasts both events, each
							// of which clears the slots through the subscriptions in Start.
							if(_backButtonHeldTime > _holdTimeToCancelAdd)
							{
								_backButtonHeldTime = 0f;
								_playerStateSingleton.Players.Clear();
								_uiState.AllMenus[typeof(AddPlayersMenu)].Hide(true);
								Singleton<EventManager>.Instance.Broadcast(new ShowMainMenuEvent());
								Singleton<EventManager>.Instance.Broadcast(new BackedOutOfAddPlayersMenuEvent());
							}
							_backButtonColor.a = Mathf.Clamp01(1f - _backButtonHeldTime);
							_backButtonIcon.color = _backButtonColor;
						}
						else if(inputState.GetActionUp(Action.Back))
						{
							// Releasing Back resets the timer and restores full icon opacity.
							_backButtonHeldTime = 0f;
							_backButtonColor.a = Mathf.Clamp01(1f - _backButtonHeldTime);
							_backButtonIcon.color = _backButtonColor;
						}
					}

					SetJoinableButton();

					// Needs at least two players, all ready. The return skips the slot sync below
					// for this frame.
					if(inputState.GetActionDown(Action.Start) && PlayerUtility.AllPlayersReady() && _playerStateSingleton.Players.Count > 1)
					{
						Singleton<EventManager>.Instance.Broadcast(new ShowLoadingScreenEvent());
						Singleton<EventManager>.Instance.Broadcast(new PauseTimeEvent());
						_controlsScreenUp = true;
						Singleton<EventManager>.Instance.Broadcast(new FadeToBlackEvent());

						if (StartMatchAudio != null)
						{
							StartMatchAudio.Play();
						}

						_transitionStartTime	= Time.unscaledTime;
						_matchTransitionStarted = true;
						return;
					}
					else if(inputState.GetActionDown(Action.Select))
					{
						// The menu stays disabled until ReenableAddPlayersMenuEvent sets _enabled
						// again.
						_enabled = false;
						Singleton<EventManager>.Instance.Broadcast(new ShowPowerupSelectionEvent());
					}

					// Joining is blocked at eight players so GetNextPlayer is not reached when all
					// numbers are taken. Removing a CPU is always allowed.
					if(_playerStateSingleton.Players.Count < MAX_PLAYERS)
					{
						CheckForJoiningPlayer(inputState);
						CheckForJoiningCpu(j);
					}
					CheckForRemovingCpu(j);
				}
			}

			// Counts the filled slots and collects slot players that are no longer in the shared
			// list.
			int playerSlotsFilledCount = 0;
			List<Player> playersToRemove = new List<Player>(MAX_PLAYERS);
			foreach(PlayerSlot playerSlot in _playerSlots)
			{
				if(playerSlot.CurrentPlayer != null)
				{
					playerSlotsFilledCount++;

					if(!_playerStateSingleton.Players.Contains(playerSlot.CurrentPlayer))
					{
						playersToRemove.Add(playerSlot.CurrentPlayer);
					}
				}
			}

			// Treats players at list positions from the filled count onward as new. For example,
			// with 3 filled slots and 5 players, the players at indices 3 and 4 get slots.
			if(_playerStateSingleton.Players.Count > playerSlotsFilledCount)
			{
				for(int i = playerSlotsFilledCount; i < _playerStateSingleton.Players.Count; i++)
				{
					AddNewPlayerSlot(_playerStateSingleton.Players[i]);
				}
			}

			// Slots are cleared only when the list has shrunk below the filled count.
			if(_playerStateSingleton.Players.Count < playerSlotsFilledCount)
			{
				foreach(PlayerSlot playerSlot in _playerSlots)
				{
					if(playersToRemove.Contains(playerSlot.CurrentPlayer))
					{
						playerSlot.Clear();
					}
				}
			}

			// The continue prompt replaces the warning text only when at least two players are all
			// ready.
			if(_playerStateSingleton.Players.Count >= 2 && PlayerUtility.AllPlayersReady())
			{
				_allPlayersReadyContinue.SetActive(true);
				_xInputWarningText.SetActive(false);
			}
			else
			{
				_allPlayersReadyContinue.SetActive(false);
				_xInputWarningText.SetActive(SaveData.Instance.XInputEnabled);
			}
		}

		public override void Show(bool pause)
		{
			base.Show(pause);

			_xInputWarningText.SetActive(SaveData.Instance.XInputEnabled);
			_allPlayersReadyContinue.SetActive(false);

			// Restores each listed player into the slot at index PlayerNumber − 1, with their
			// saved look.
			foreach (Player player in _playerStateSingleton.Players)
			{
				for (int i = 0; i < _playerSlots.Length; i++)
				{
					if(i + 1 == player.PlayerNumber)
					{
						_playerSlots[i].AssignPlayer(player, player.IsAi);
						_playerSlots[i].ChangeColor(player.VisualData, player.CarBodyIndex, 0, true);
						_matchSingleton.RoundsPerMatch = _roundsCountList[_roundIndex];
					}
				}
			}
		}

		private void SetJoinableButton()
		{
			// Marks only the first available slot in index order as joinable.
			bool joinButtonIsSet = false;
			foreach(PlayerSlot playerSlot in _playerSlots)
			{
				if(playerSlot.Available  && !joinButtonIsSet)
				{
					playerSlot.SetJoinableState(true);
					joinButtonIsSet = true;
				}
				else
				{
					playerSlot.SetJoinableState(false);
				}
			}
		}

		private void CheckForJoiningPlayer(InputState inputState)
		{
			// A controller already bound to a player cannot create another one.
			if(PlayerUtility.IsPlayer(inputState))
			{
				return;
			}

			if(inputState.GetActionDown(Action.Choose))
			{
				Player player = new Player(GetNextPlayer(), inputState, false);
				OnPlayerJoined(player);
			}
		}

		private void CheckForJoiningCpu(int i)
		{
			// Does not check whether the controller is bound, so any controller can add a CPU. The
			// CPU gets its own InputState driven by AiInputBehavior.
			if(_inputState.ControllerStates[i].GetActionDown(Action.AddCpu))
			{
				int newPlayerNumber = GetNextPlayer();
				Player player = new Player(newPlayerNumber, new InputState(new AiInputBehavior()), true);
				OnPlayerJoined(player);
				Singleton<EventManager>.Instance.Broadcast(new CpuAddedEvent(newPlayerNumber));
			}
		}

		private void CheckForRemovingCpu(int i)
		{
			if(_inputState.ControllerStates[i].GetActionDown(Action.RemoveCpu))
			{
				// Scans from the end of the list, so each press removes the most recently added AI
				// player.
				for(int j = _playerStateSingleton.Players.Count - 1; j >= 0; j--)
				{
					if(_playerStateSingleton.Players[j].IsAi)
					{
						Player playerToRemove = _playerStateSingleton.Players[j];
						_playerStateSingleton.Players.Remove(playerToRemove);
						Singleton<EventManager>.Instance.Broadcast(new PlayerLeftEvent(playerToRemove));
						break;
					}
				}
			}
		}

		private int GetNextPlayer()
		{
			// Returns the lowest number from 1 to 8 that is not active, and throws if all eight
			// are active.
			for(int i = 1; i <= MAX_PLAYERS; i++)
			{
				if(!_playerStateSingleton.IsPlayerActive(i))
				{
					return i;
				}
			}

			Debug.LogError("An attempt was made to add another player when all are shown active!");
			throw new ArgumentOutOfRangeException();
		}

		private void UpdateRoundCount(bool increase)
		{
			// Clamps to the list ends, so decreasing at 1 round stays at 1 and increasing at 640
			// stays at 640.
			_roundIndex = Mathf.Clamp(_roundIndex + (increase ? 1 : -1), 0, _roundsCountList.Length - 1);
			_matchSingleton.RoundsPerMatch = _roundsCountList[_roundIndex];
			_roundCountText.text = "Rounds:   <sprite=12> " + _matchSingleton.RoundsPerMatch + " <sprite=13>";
		}

		private void OnPlayerJoined(Player player)
		{
			_playerStateSingleton.Players.Add(player);
		}

		private void AddNewPlayerSlot(Player player)
		{
			// If no slot is available, the player is left without a slot.
			PlayerSlot availableSlot = GetNextAvailableSlot();
			if(availableSlot != null)
			{
				availableSlot.AssignPlayer(player, player.IsAi);
				availableSlot.FindNewColor(true, true);

				if(player.IsAi)
				{
					// Random.Range with int arguments excludes the maximum, so an AI player gets 0
					// to 7 extra color and body steps.
					int randomCount = UnityEngine.Random.Range(0, MAX_PLAYERS);
					for(int i = 0; i < randomCount; i++)
					{
						availableSlot.FindNewColor(true, false);
						availableSlot.FindNewCarBody(1, false);
					}
				}
			}
		}

		private void PlayerLeft(PlayerLeftEvent eventDelegate)
		{
			// Clears every slot holding the departed player.
			for(int i = 0; i < _playerSlots.Length; i++)
			{
				if(_playerSlots[i].CurrentPlayer == eventDelegate.Player)
				{
					_playerSlots[i].Clear();
				}
			}
		}

		private void ClearPlayerSlots()
		{
			foreach(PlayerSlot playerSlot in _playerSlots)
			{
				// Skips null entries and empty slots, and resets the custom tag before clearing.
				if(playerSlot != null && playerSlot.CurrentPlayer != null)
				{
					playerSlot.CurrentPlayer.CustomPlayerTag = "";
					playerSlot.Clear();
				}
			}
		}

		private void ArenaLoaded(ArenaLoadCompleteEvent eventDelegate)
		{
			// Read by Tick so the match can start once the controls screen is up.
			_arenaHasLoaded = true;
		}

		private PlayerSlot GetNextAvailableSlot()
		{
			// Returns the first available slot in index order, or null when every slot is filled.
			for(int i = 0; i < _playerSlots.Length; i++)
			{
				if(_playerSlots[i].Available)
				{
					return _playerSlots[i];
				}
			}

			return null;
		}
	}
}

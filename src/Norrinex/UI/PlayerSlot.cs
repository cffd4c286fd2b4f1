/*
 * Drives one player's slot on the join/setup screen. Initialize must run first because it finds
 * child elements by fixed paths. An external caller runs Tick each frame, which dispatches the
 * assigned player's input to a handler picked by SlotState. The handlers move between car
 * selection, a ready menu, name entry, input settings and the ready state. Colours cycle through
 * the shared PlayerVisualData list and skip colours held by other players. Car bodies wrap within
 * a variant limit. Ready state lives on the Player and is mirrored in _showingIsReady so the
 * animation and sound fire only on a change. Clear returns the slot to its greyed-out empty look.
 */
using Norrinex;
using Norrinex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
public class PlayerSlot : MonoBehaviour
{
    public TextMeshProUGUI       playerNumberText;

    public PlayerTagMenuUI       PlayerTagMenu;
    public ReadyMenu    ReadyMenu;
    public InputMenu    InputMenu;

    PlayerStateSingletonComponent _playerState;

    Transform   _carPreviewTransform;
    Image       _carPreview;
    Animator    _carPreviewAnim;

    Image       _arrowUp;
    Image       _arrowDown;
    Image       _arrowLeft;
    Image       _arrowRight;

    GameObject  _joinButton;
    TextMeshProUGUI _readyText;
    TextMeshProUGUI _cpuText;
    Text        _screenSpaceText;
    EffectsAudio _audio;

    Image       _playerNumberSign;
    Outline     _carPreviewOutline;
    GameObject  _playerNameSign;

    static readonly int CarBodySwitchPos = Animator.StringToHash("CarBodySwitchPos");
    static readonly int CarBodySwitchNeg = Animator.StringToHash("CarBodySwitchNeg");
    static readonly int ColorSwitch = Animator.StringToHash("ColorSwitch");
    static readonly int ColorSwitchPos = Animator.StringToHash("ColorSwitchPos");
    static readonly int ColorSwitchNeg = Animator.StringToHash("ColorSwitchNeg");

    /// <summary>
    /// Holds the ready value last pushed to the animator. UpdateReadyState compares against it to
    /// detect changes.
    /// </summary>
    bool        _showingIsReady;

    public enum MenuState { SelectingCar, SelectingName, SelectingInput, Menu, Ready }

    public MenuState SlotState;

    /// <summary>
    /// Derived only from CurrentPlayer, so AssignPlayer fills the slot and Clear frees it.
    /// </summary>
    public bool Available { get { return CurrentPlayer == null; } }
    public Player CurrentPlayer { get; set; }

    /// <summary>
    /// Every Find uses a fixed path under "Content". A renamed child makes Find return null and the
    /// following call throw. Until a player is assigned, the preview shows the unowned sprite in
    /// translucent grey with no outline.
    /// </summary>
    public void Initialize()
    {
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;

        _carPreviewTransform = transform.Find("Content/CarPreview");
        _carPreview = _carPreviewTransform.GetComponent<Image>();
        _carPreviewOutline = _carPreviewTransform.GetComponent<Outline>();
        _carPreview.sprite = _playerState.UnownedPlayerVisualData.CarMenuSprite;
        _carPreview.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        _carPreviewOutline.effectDistance = Vector2.zero;
        // GetComponentInChildren also searches this object itself and returns the first Animator
        // found.
        _carPreviewAnim = GetComponentInChildren<Animator>();

        _arrowUp = transform.Find("Content/ArrowUp/ArrowUp").GetComponent<Image>();
        _arrowDown = transform.Find("Content/ArrowDown/ArrowDown").GetComponent<Image>();
        _arrowLeft = transform.Find("Content/ArrowLeft/ArrowLeft").GetComponent<Image>();
        _arrowRight = transform.Find("Content/ArrowRight/ArrowRight").GetComponent<Image>();
        _screenSpaceText = transform.Find("Content/ScreenSpace").GetComponent<Text>();

        _joinButton = transform.Find("Content/JoinButton").gameObject;
        _joinButton.SetActive(false);

        SetArrowsActive(false);

        playerNumberText = transform.Find("Content/SignPanel/PlayerPanel/Text").GetComponent<TextMeshProUGUI>();
        _playerNumberSign = transform.Find("Content/SignPanel/PlayerPanel").GetComponent<Image>();
        _playerNameSign = transform.Find("Content/SignPanel").gameObject;
        _playerNameSign.SetActive(false);

        _readyText = transform.Find("Content/Ready").GetComponent<TextMeshProUGUI>();
        _cpuText = transform.Find("Content/CPU").GetComponent<TextMeshProUGUI>();

        _playerNumberSign.color = _playerState.UnownedPlayerVisualData.MainCarColor;
        _audio = transform.Find("Content/Audio").GetComponent<EffectsAudio>();
    }

    public void Tick()
    {
        // An empty slot does nothing, and every handler below relies on CurrentPlayer being set.
        if (CurrentPlayer == null)
        {
            return;
        }

        // Once the name menu has an accepted entry, it overwrites the player's custom tag on every
        // tick. Until then the label reads "Player N".
        if(string.IsNullOrEmpty(PlayerTagMenu.acceptedEntryText))
        {
        playerNumberText.text = "Player " + CurrentPlayer.PlayerNumber.ToString();
        }
        else
        {
            CurrentPlayer.CustomPlayerTag = PlayerTagMenu.acceptedEntryText;
            playerNumberText.text = CurrentPlayer.CustomPlayerTag;
        }

        switch (SlotState)
        {
            case MenuState.Ready:
                HandleReadyInput();
                break;
            case MenuState.SelectingCar:
                HandleCarSelectionInput();
                break;
            case MenuState.SelectingName:
                HandleNameSelectionInput();
                break;
            case MenuState.SelectingInput:
                HandleInputSelectionInput();
                break;
            case MenuState.Menu:
                ReadyMenu.Tick(CurrentPlayer);
                HandlePlayerMenuInput();
                break;
        }
    }

    void HandleReadyInput()
    {
        // Leaving Ready clears the player's ready flag and returns to the ready menu.
        if (CurrentPlayer.InputState.GetActionDown(Action.Back))
        { UpdateReadyState(false); ReadyMenu.Show(); SlotState = MenuState.Menu; }
    }
    public void ShowNameSelectionMenu()
    {
        PlayerTagMenu.Show();
    }
    public void ShowInputSelectionMenu()
    {
        InputMenu.Show();
    }

    void HandlePlayerMenuInput()
    {
        // Backing out of the menu re-enables the arrows for car selection.
        if (CurrentPlayer.InputState.GetActionDown(Action.Back))
        { ReadyMenu.Hide(); SetArrowsActive(true); SlotState = MenuState.SelectingCar; }
    }

    void HandleCarSelectionInput()
    {
        InputState InputState = CurrentPlayer.InputState;

        // Back here means leaving. The player is removed from the shared list and announced
        // through PlayerLeftEvent before Clear nulls CurrentPlayer, so this order is required.
        if (InputState.GetActionDown(Action.Back))
        {
            MonoSingleton<PlayerStateSingletonComponent>.Instance.Players.Remove(CurrentPlayer);
            Singleton<EventManager>.Instance.Broadcast(new PlayerLeftEvent(CurrentPlayer));
            Clear();
            return;
        }

        // The early return stops a Choose frame from also changing colour or body.
        if (InputState.GetActionDown(Action.Choose))
        { ReadyMenu.Show(); SetArrowsActive(false); SlotState = MenuState.Menu; return; }

        if(InputState.GetActionDown(Action.ToggleScreenSpaceSteering))
        {
            ToggleScreenSpaceSteering();
        }

        // Right wins over left and up wins over down within one frame, but a colour change and a
        // body change can both happen in the same frame.
        if (InputState.GetActionRepeating(Action.MenuRight))
            FindNewColor(true, true);
        else
        if (InputState.GetActionRepeating(Action.MenuLeft))
            FindNewColor(false, true);

        if (InputState.GetActionRepeating(Action.MenuUp))
            FindNewCarBody(1, true);
        else
        if (InputState.GetActionRepeating(Action.MenuDown))
            FindNewCarBody(-1, true);
    }

    void HandleInputSelectionInput()
    {
        InputState InputState = CurrentPlayer.InputState;
        if (InputState.GetActionDown(Action.Choose))
            InputMenu.ToggleSteering(CurrentPlayer);

        // Either Back or Start closes the input menu.
        if (InputState.GetActionDown(Action.Back) || InputState.GetActionDown(Action.Start))
        { InputMenu.Hide(); SlotState = MenuState.Menu; }
    }

    void HandleNameSelectionInput()
    {
        InputState InputState = CurrentPlayer.InputState;

        // There is no return here, so the chain below is still tested on the same frame.
        if (InputState.GetActionDown(Action.ToggleCustomPlayerTagMenu))
        { PlayerTagMenu.Hide(); ReadyMenu.Show(); SlotState = MenuState.Menu;}
        // Only the first matching action runs each frame, checked in the order up, down, left,
        // right, choose, back, start. Back deletes a character while the entry text is non-empty
        // and closes the menu once it is empty. Start, or NewNameAccepted, accepts the entry and
        // returns to the menu.
        if (InputState.GetActionRepeating(Action.MenuUp))
            PlayerTagMenu.CustomPlayerTagMenuUp();
        else
        if (InputState.GetActionRepeating(Action.MenuDown))
            PlayerTagMenu.TagMenuDown();
        else
        if (InputState.GetActionRepeating(Action.MenuLeft))
            PlayerTagMenu.TagMenuLeft();
        else
        if (InputState.GetActionRepeating(Action.MenuRight))
            PlayerTagMenu.TagMenuRight();
        else
        if (InputState.GetActionDown(Action.Choose))
            PlayerTagMenu.TagMenuChoose();
        else
        if (InputState.GetActionDown(Action.Back))
            if (!string.IsNullOrEmpty(PlayerTagMenu.entryFieldText.text))
                PlayerTagMenu.TagMenuDeleteCharacter();
            else { PlayerTagMenu.Hide(); ReadyMenu.Show(); SlotState = MenuState.Menu; }
        else
        if (InputState.GetActionDown(Action.Start) || PlayerTagMenu.NewNameAccepted)
        { PlayerTagMenu.TagMenuAcceptEntry(); ReadyMenu.Show(); SlotState = MenuState.Menu; }
        
        
    }

    public void FindNewColor(bool forward, bool playUiAnimation)
    {
        // Passed to ChangeColor to pick the positive or negative colour-switch animation.
        int rotDir = forward ? 1 : -1;
        PlayerVisualsData visualData = GetNextFreeColor(CurrentPlayer.VisualData, forward);

        ChangeColor(visualData, CurrentPlayer.CarBodyIndex, rotDir, playUiAnimation);
    }

    /// <summary>
    /// Finds the current colour's position by reference, then probes forward or backward with
    /// wraparound. With 6 colours at index 4, forward probes 4,5,0,1,2,3 and backward probes
    /// 4,3,2,1,0,5. The first free colour wins, and if none is free the current one is returned
    /// unchanged.
    /// </summary>
    PlayerVisualsData GetNextFreeColor(PlayerVisualsData visualData, bool forward)
    {
        int nextColorIndex = 0;
        var allPlayerVisualData = MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData;

        foreach(var playerVisualData in MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData)
        {
            if (visualData == playerVisualData)
                break;

            // If visualData is not in the list, the count reaches Count and probing starts from
            // the wrapped index 0.
            ++nextColorIndex;
        }

        for (int i = 0; i < allPlayerVisualData.Count; ++i)
        {
            int testIndex = forward ? nextColorIndex + i : nextColorIndex - i;
            // C# % keeps the dividend's sign, so backward probes can go negative. From index 1
            // with i = 3, -2 % 6 = -2, which the next line turns into 4.
            testIndex %= allPlayerVisualData.Count;
            if (testIndex < 0) testIndex += allPlayerVisualData.Count;

            PlayerVisualsData testVisualsData = allPlayerVisualData[testIndex];

            bool isFree = true;
            // Compared by reference against every player, including this one. The probe at i = 0,
            // the current colour, therefore counts as taken while this player is in Players.
            foreach(var player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
            {
                if(player.VisualData == testVisualsData)
                {
                    isFree = false;
                    break;
                }
            }

            if (isFree)
            {
                return testVisualsData;
            }
        }

        // couldn't find a color
        return visualData;
    }

    /// <summary>
    /// Direction 0 triggers the neutral switch and ±1 the directional ones. Any other value sets no
    /// trigger, but the sound still plays when playUiAnimation is set.
    /// </summary>
    public void ChangeColor(PlayerVisualsData visualData, int carBodyNumber, int direction, bool playUiAnimation)
    {
        CurrentPlayer.VisualData = visualData;
        _carPreview.color = Color.white;
        _carPreviewOutline.effectDistance = new Vector2(3,-3);

        Color playerColor = CurrentPlayer.VisualData.TextColor;
        _arrowUp.color = playerColor;
        _arrowDown.color = playerColor;
        _arrowLeft.color = playerColor;
        _arrowRight.color = playerColor;
        _playerNumberSign.color = playerColor;
        _readyText.color = playerColor;
        _cpuText.color = playerColor;
        // carBodyNumber must be a valid index into the new colour's CarVariants.
        _carPreview.sprite = CurrentPlayer.VisualData.CarVariants[carBodyNumber].CarMenuSprite;

        _playerNameSign.SetActive(true);
        if (playUiAnimation)
        {
            switch (direction)
            {
                case 0:
                    _carPreviewAnim.SetTrigger(ColorSwitch);
                    break;
                case 1:
                    _carPreviewAnim.SetTrigger(ColorSwitchPos);
                    break;
                case -1:
                    _carPreviewAnim.SetTrigger(ColorSwitchNeg);
                    break;
            }
            _audio.PlayClip(0);
        }
    }

    public void FindNewCarBody(int indexDelta, bool playUiAnimation)
    {
        // The limit is the smaller of the two counts. For example, 5 variants with a game-version
        // count of 3 allows indices 0–2.
        int maxIndex = Mathf.Min(CurrentPlayer.VisualData.CarVariants.Length, MonoSingleton<GameStateSingletonComponent>.Instance.GameVersion.CarVariantCount);
        int stepTo = CarBodyIndexStep(CurrentPlayer.CarBodyIndex, indexDelta, maxIndex);

        ChangeCarBody(stepTo, indexDelta, playUiAnimation);
    }

    /// <summary>
    /// Wraps by jumping to the opposite end rather than by modulo. With maxIndex 3, index 0 with -1
    /// gives 2, and index 2 with +1 gives 0.
    /// </summary>
    int CarBodyIndexStep(int currentIndex, int indexDelta, int maxIndex)
    {
        int toCheck = currentIndex + indexDelta;

        if (toCheck < 0)
            return maxIndex - 1;
        if (toCheck >= maxIndex)
            return 0;

        return toCheck;
    }

    public void ChangeCarBody(int carBodyNumber, int direction, bool playUiAnimation)
    {
        CurrentPlayer.CarBodyIndex = carBodyNumber;
        _carPreview.color = Color.white;
        _carPreview.sprite = CurrentPlayer.VisualData.CarVariants[carBodyNumber].CarMenuSprite;

        if (playUiAnimation)
        {
            // Any direction other than 1, including 0, uses the negative trigger.
            if (direction == 1)
                _carPreviewAnim.SetTrigger(CarBodySwitchPos);
            else
                _carPreviewAnim.SetTrigger(CarBodySwitchNeg);
            _audio.PlayClip(0);
        }
    }

    public void ToggleScreenSpaceSteering()
    {
        CurrentPlayer.UseScreenSpaceSteering = !CurrentPlayer.UseScreenSpaceSteering;
        _screenSpaceText.text = "Screen Space Steering " + 
            (CurrentPlayer.UseScreenSpaceSteering ? "On" : "Off");
        // The label text is updated either way but drawn only while steering is on.
        _screenSpaceText.enabled = CurrentPlayer.UseScreenSpaceSteering;
    }

    public void SetJoinableState(bool playerIsJoinable)
    {
        _joinButton.SetActive(playerIsJoinable);
    }

    public void AssignPlayer(Player player, bool playerIsAi)
    {
        CurrentPlayer = player;
        playerNumberText.text = "Player " + CurrentPlayer.PlayerNumber.ToString();
        playerNumberText.gameObject.SetActive(true);
        // AI players are marked ready at once and get no arrows.
        if(playerIsAi)
        {
            _carPreviewAnim.SetBool("IsCPU", true);
            CurrentPlayer.ReadyToStartMatch = true;
        }
        else
        {
            SetArrowsActive(true);
            // Setting this to the opposite of the player's flag forces UpdateReadyState to see a
            // change and push IsReady to the animator. An already-ready player therefore also gets
            // the arrows hidden and the ready sound played.
            _showingIsReady = !CurrentPlayer.ReadyToStartMatch;
            UpdateReadyState(CurrentPlayer.ReadyToStartMatch);
            _screenSpaceText.gameObject.SetActive(true);
            _screenSpaceText.text = "Screen Space Steering " +
               (CurrentPlayer.UseScreenSpaceSteering ? "On" : "Off");
        }
    }

    /// <summary>
    /// Restores the same empty look Initialize sets up and puts SlotState back to SelectingCar, so
    /// the next assigned player starts in car selection.
    /// </summary>
    public void Clear()
    {
        _carPreviewAnim.SetBool("IsReady", false);
        _carPreviewAnim.SetBool("IsCPU", false);
        CurrentPlayer = null;
        SetArrowsActive(false);
        playerNumberText.gameObject.SetActive(false);
        _screenSpaceText.gameObject.SetActive(false);
        _joinButton.SetActive(false);
        _carPreview.sprite = _playerState.UnownedPlayerVisualData.CarMenuSprite;
        _carPreview.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        _carPreviewOutline.effectDistance = Vector2.zero;
        _playerNameSign.SetActive(false);

        ReadyMenu.Hide();
        PlayerTagMenu.Hide();
        SlotState = MenuState.SelectingCar;
    }
    
    public void UpdateReadyState(bool isReady)
    {
        CurrentPlayer.ReadyToStartMatch = isReady;

        // Example: the player is not ready and the slot shows not ready; calling with true sets
        // the animator flag, hides the arrows and plays clip 1, while a second call with true does
        // nothing. Setting false does not bring the arrows back; leaving the menu does.
        if(CurrentPlayer.ReadyToStartMatch != _showingIsReady)
        {
            _showingIsReady = CurrentPlayer.ReadyToStartMatch;
            _carPreviewAnim.SetBool("IsReady", CurrentPlayer.ReadyToStartMatch);

            if(CurrentPlayer.ReadyToStartMatch)
            {
                // disable arrows
                SetArrowsActive(false);

                _audio.PlayClip(1);
            }
        }
    }

    public void SetArrowsActive(bool active)
    {
        // Each arrow's parent holds the arrow, so toggling the parent shows or hides the whole
        // arrow.
        _arrowUp.transform.parent.gameObject.SetActive(active);
        _arrowDown.transform.parent.gameObject.SetActive(active);
        _arrowLeft.transform.parent.gameObject.SetActive(active);
        _arrowRight.transform.parent.gameObject.SetActive(active);
    }
}
}

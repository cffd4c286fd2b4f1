/*
 * A debug console that the backquote key toggles. While the console is open, typing shows the
 * first command whose name contains the typed text, Tab fills that name in, and Return runs it.
 * Home, End, PageUp and PageDown move a target value that the output scrollbar eases toward. Each
 * command is a ConsoleCommand subclass that gets the whole lowercased input line and returns a
 * message, which is appended to the output text.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Random = UnityEngine.Random;

/// <summary>
/// CommandString is both the autocomplete suggestion and the substring that ProcessInput looks for
/// in the input. RunCommand receives the full line, so arguments are read by splitting on spaces.
/// </summary>
public abstract class ConsoleCommand
{
    public string CommandString;
    public abstract string RunCommand(string input);
}

public class MakePlayerWin : ConsoleCommand
{
    public MakePlayerWin()
    {
        CommandString = "makePlayerWin";
    }
    
    public override string RunCommand(string input)
    {
        string[] splitInput = input.Split(' ');
        // The second space-separated token must parse as an int and match an existing player's
        // number. Otherwise the token is echoed back as invalid, and it is blank if it is missing.
        if (int.TryParse(splitInput.ElementAtOrDefault(1), out int playerNumber) == false || MonoSingleton<PlayerStateSingletonComponent>.Instance.Players.Exists(p => p.PlayerNumber == playerNumber) == false)
        {
            return splitInput.ElementAtOrDefault(1) + " is an invalid player number.";
        }
        
        foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
        {
            if (player.PlayerNumber != playerNumber)
            {
                player.CurrentGameobject.GetComponent<Destroyable>()?.SpawnEffectAndDestroySelf();
            }
        }

        return $"Killed all players except P{playerNumber}.";
    }
}

public class RandomizeScores : ConsoleCommand
{
    public RandomizeScores()
    {
        CommandString = "randomizeScores";
    }
    
    public override string RunCommand(string input)
    {
        foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
        {
            // The int overload of Random.Range excludes its maximum, so Wins fall in 0–6, Kills
            // and CatapultKills in 0–11, Hits in 0–34 and TotalTimeAlive in 50–249.
            player.Wins = UnityEngine.Random.Range(0, 7);
            player.Kills = UnityEngine.Random.Range(0, 12);
            player.CatapultKills = UnityEngine.Random.Range(0, 12);
            player.Hits = UnityEngine.Random.Range(0, 35);
            player.TotalTimeAlive = UnityEngine.Random.Range(50, 250);
        }
        
        return "Player scores randomized.";
    }
}

public class SetRoundCount : ConsoleCommand
{
    public SetRoundCount()
    {
        CommandString = "setRoundCount";
    }
    
    public override string RunCommand(string input)
    {
        string[] splitInput = input.Split(' ');

        // Any parsed int is accepted, including zero or a negative number.
        if (int.TryParse(splitInput.ElementAtOrDefault(1), out int roundCount) == false)
        {
            return splitInput.ElementAtOrDefault(1) + " is an invalid round count.";
        }

        MonoSingleton<MatchSingletonComponent>.Instance.RoundsPerMatch = roundCount;

        return $"Round count set to {roundCount}.";
    }
}

public class ShowLevelList : ConsoleCommand
{
    public ShowLevelList()
    {
        CommandString = "showLevelList";
    }
    
    public override string RunCommand(string input)
    {
        string returnString = "";
        // Lists the scenes for the rounds from the current scene index up to RoundsPerMatch − 1,
        // wrapping around the active scene list. Example: with 3 active scenes, index 1 and 5
        // rounds, i runs 1, 2, 3, 4 and shows scenes 1, 2, 0, 1. If the index is at or past the
        // round count, the result is empty.
        for (int i = MonoSingleton<SceneSingletonComponent>.Instance.CurrentSceneIndex; i < MonoSingleton<MatchSingletonComponent>.Instance.RoundsPerMatch; i++)
        {
            returnString += MonoSingleton<SceneSingletonComponent>.Instance.ActiveScenes[i % MonoSingleton<SceneSingletonComponent>.Instance.ActiveScenes.Length].DisplayName;
            returnString += "\n";
        }

        return returnString;
    }
}

public class Console : MonoBehaviour
{
    [FormerlySerializedAs("Input")] public InputField InputField;
    public Text OutputText;
    public Text AutocompleteText;
    
    private CanvasGroup _parentCanvas;
    private bool _consoleUp;
    /// <summary>
    /// The array order sets priority: both autocomplete and ProcessInput take the first match.
    /// </summary>
    private ConsoleCommand[] _commands = new ConsoleCommand[]
    {
        new MakePlayerWin(),
        new RandomizeScores(),
        new SetRoundCount(),
        new ShowLevelList()
    };

    public Scrollbar ConsoleScrollbar;
    public float ScrollSpeed;
    private float scrollbarTarget = 0;

    private void Start()
    {
        _parentCanvas = GetComponent<CanvasGroup>();
        _parentCanvas.alpha = 0;
    }
    private void Update()
    {
        if (_consoleUp)
        {
            bool foundAny = false;
            string command = "";
            foreach (ConsoleCommand consoleCommand in _commands)
            {
                // The match is case-insensitive and also finds text in the middle of a name. Empty
                // input matches the first command, but the suggestion is cleared again below.
                if (consoleCommand.CommandString.ToLower().Contains(InputField.text.ToLower()))
                {
                    AutocompleteText.text = consoleCommand.CommandString;
                    command = consoleCommand.CommandString;
                    foundAny = true;
                    break;
                }
            }

            // If nothing matched, command is still empty, so Tab clears the field.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Refocus the input field and set the text field to the suggestion
                InputField.text = command;
                InputField.caretPosition = InputField.text.Length; // Move the cursor to the end
            }

            if (foundAny == false || string.IsNullOrEmpty(InputField.text))
            {
                AutocompleteText.text = "";
            }
        }
        
        if (Input.GetKeyDown(KeyCode.Home))
        {
            scrollbarTarget = 1;
        }

        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            // PageDown and PageUp move by three quarters of the visible size. Example: with value
            // 0.5 and size 0.2, the target becomes 0.65, and then it is clamped to 0–1.
            scrollbarTarget = ConsoleScrollbar.value + ConsoleScrollbar.size * .75f;
        }

        if (Input.GetKeyDown(KeyCode.PageUp))
        {
            scrollbarTarget = ConsoleScrollbar.value - ConsoleScrollbar.size * .75f;
        }

        if (Input.GetKeyDown(KeyCode.End))
        {
            scrollbarTarget = 0;
        }

        scrollbarTarget = Mathf.Clamp01(scrollbarTarget);
        
        // Unscaled time keeps scrolling working while the game's time scale is zero.
        ConsoleScrollbar.value = Mathf.Lerp(ConsoleScrollbar.value, scrollbarTarget, Time.unscaledDeltaTime * ScrollSpeed);
        
        // The toggle fires on key release. Opening focuses the field and shows the canvas, and
        // closing hides the canvas through alpha only.
        if (Input.GetKeyUp(KeyCode.BackQuote))
        {
            if (_consoleUp == false)
            {
                _consoleUp = true;
                InputField.Select();
                InputField.ActivateInputField();
                _parentCanvas.alpha = 1;
                AutocompleteText.text = "";
            }
            else
            {
                _consoleUp = false;
                InputField.DeactivateInputField();
                _parentCanvas.alpha = 0;
                AutocompleteText.text = "";
            }
        }

        if (_consoleUp)
        {
            // Selecting the field again every frame keeps keyboard focus on it while the console
            // is open.
            InputField.Select();
            if (Input.GetKeyDown(KeyCode.Return))
            {
                ProcessInput(InputField.text);
                InputField.text = "";
                AutocompleteText.text = "";
            }
        }
    }

    private void ProcessInput(string input)
    {
        // Lowercasing here means RunCommand always receives lowercase text. The scrollbar jumps to
        // 0, the same end that End targets.
        input = input.ToLower();

        ConsoleScrollbar.value = 0;
        
        foreach (ConsoleCommand consoleCommand in _commands)
        {
            // A command runs if its name appears anywhere in the line. Only the first match runs,
            // and input that matches nothing gives no output.
            if (input.Contains(consoleCommand.CommandString.ToLower()))
            {
                string returnString = consoleCommand.RunCommand(input);
                OutputText.text += $"{returnString}\n";
                return;
            }
        }
    }
}

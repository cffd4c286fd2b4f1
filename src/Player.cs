using UnityEngine;

/// <summary>
/// Player.
/// </summary>
public class Player
{
    public InputState InputState;
    public GameObject CurrentGameobject;
    public Player     LastPlayerThatTouchedMe;
    public bool       KilledByACatapult;
    public bool       UseScreenSpaceSteering;
    public bool       ReadyToStartMatch;
    public bool       IsAi;
    public bool       ShouldDie;
    public bool       IsDead;
    public bool       PlayingAsDead;
    public bool       QueuedForRespawn;

    public PlayerVisualsData VisualData;
    /// <summary>
    /// Stays -1 only until the constructor assigns the number.
    /// </summary>
    public int               PlayerNumber = -1;
    public string            CustomPlayerTag = "";
    public int               CarBodyIndex;

    // Launcher
    public int BarrelType;
    
    // Scoring
    public int Score => CalculateScore();

    public int Deaths;
    public int Wins;
    public int Kills;
    public int Hits;
    public int Suicides;
    public int CatapultKills;
    public float RoundTimeAlive;
    public float TotalTimeAlive;
    public int Ranking;

    // Stats
    public float MaxAltitude;
    public float DistanceDriven;
    public int   BarrelsLaunched;

    // New Stats For Multiple Rounds/Game Session
    public Ranking WinsRanking;
    public Ranking KillsRanking;
    public Ranking CatapultKillsRanking;
    public Ranking HitsRanking;
    public Ranking TimeAliveRanking;

    public Player(int playerNumber, InputState inputState, bool isAi = false)
    {
        PlayerNumber = playerNumber;
        this.InputState = inputState;
        IsAi = isAi;
    }

    /// <summary>
    /// Zeroes the session stats and the round state. The Ranking objects, VisualData and
    /// CarBodyIndex are kept.
    /// </summary>
    public void ClearStats()
    {
        Wins = 0;
        Deaths = 0;
        Kills = 0;
        Hits = 0;
        Suicides = 0;
        CatapultKills = 0;
        RoundTimeAlive = 0;
        TotalTimeAlive = 0;

        MaxAltitude = 0;
        DistanceDriven = 0;
        BarrelsLaunched = 0;

        Ranking           = 0;

        ResetState();
    }

    /// <summary>
    /// Clears per-round state only; scoring stats are kept.
    /// </summary>
    public void ResetState()
    {
        IsDead                 = false;
        ShouldDie              = false;
        PlayingAsDead          = false;
        QueuedForRespawn       = false;
        LastPlayerThatTouchedMe = null;
        BarrelType             = 0;
    }

    private int CalculateScore()
    {
        // Max single elimination is 100 wins to get 10,000 points
        // Max kills in a match is usually around 16 to get 320 points
        // Max catapult kills in a match is usually around 8 to get 160 points
        // Max hits in a match is dependent on game length and could be anywhere from 40-120, so this is the multiplier
        // Max time alive in a match is also dependent on legnth, let's say an average of 12,000 for this too
        // Try to make the score be mostly determined on wins, then kills, and then catapult kills
        return Wins * 100 + Kills * 20 + CatapultKills * 20 + Hits + UnityEngine.Mathf.RoundToInt(TotalTimeAlive * 0.1f);
    }
}

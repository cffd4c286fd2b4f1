/*
 * Checks that settings written through SaveData and PlayerPrefsUtility.SaveData come back after
 * Restart and Boot and reach GameStateSingletonComponent, and what a first start holds.
 */
using Xunit;

public class SaveDataTests : GameTest
{
    [Fact]
    public void SavedSettingsAreBackWhenTheGameStartsAgain()
    {
        Boot();
        SaveData.Instance.XInputEnabled = true;
        SaveData.Instance.ShowPlayerTags = false;
        SaveData.Instance.ScreenShakeStrength = 0.3f;
        // Values are written before Restart; after Boot both SaveData and the game state must hold
        // them, while ShowFps, never set here, stays false.
        PlayerPrefsUtility.SaveData();

        Restart();
        Boot();

        Assert.True(SaveData.Instance.XInputEnabled);
        Assert.False(SaveData.Instance.ShowPlayerTags);
        Assert.Equal(0.3f, SaveData.Instance.ScreenShakeStrength);
        GameStateSingletonComponent gameState = Instance<GameStateSingletonComponent>();
        Assert.True(gameState.UseXInput);
        Assert.False(gameState.ShowPlayerTags);
        Assert.False(gameState.ShowFps);
        Assert.Equal(0.3f, gameState.ScreenShakeStrength);
    }

    [Fact]
    public void FirstStartHasTheDefaultSettings()
    {
        Boot();

        GameStateSingletonComponent gameState = Instance<GameStateSingletonComponent>();
        Assert.False(gameState.UseXInput);
        Assert.False(gameState.ShowFps);
        Assert.True(gameState.ShowPlayerTags);
        Assert.Equal(1f, gameState.ScreenShakeStrength);
    }
}

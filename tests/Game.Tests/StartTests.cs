/*
 * Boots once to save sound options through SaveMaster, then boots again on the same directory and
 * checks the main menu runs, SoundManager uses the saved volume and mute, and the second boot
 * raised no exceptions.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host boots the persistent objects, applies saved options, and the main menu runs.
public class StartTests
{
    [Fact]
    public void BootEndsInTheMainMenuWithSavedOptionsApplied()
    {
        string data = Fixture.NewDataDir();
        Fixture.Boot(data);
        SaveMaster.instance.savedOptionsSettings.soundVolume = 0.25f;
        SaveMaster.instance.savedOptionsSettings.soundMuted = true;
        SaveMaster.instance.SaveOptionsData();

        int exceptions = Fixture.Boot(data);

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0.25f, SoundManager.instance.audioSource.volume);
        Assert.True(SoundManager.instance.audioSource.mute);
        Assert.Equal(0, exceptions);
    }
}

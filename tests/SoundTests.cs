/*
 * Drives SoundManager through a music change, reuse of a sound effect and a volume change, and
 * checks each step by the lines it writes to the test log.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void J30_BgmFadesToTheNextAndSePoolRestartsTheSameClip()
    {
        SoundManager.GetInstance();
        Host.Wait(0.1f);
        SoundManager.PlayBGM("BGM_TITLE");
        Assert.Equal("sound: play bgm_title volume 1", Log[^1]);

        // The old track fades for 0.1 s, and the log order shows the new track starts only after
        // the old one has stopped.
        SoundManager.StopBGM(0.1f);
        SoundManager.PlayBGM("BGM_MAIN");
        Host.Wait(0.3f);
        Assert.Equal(new[] { "sound: stop bgm_title", "sound: play bgm_main volume 1" }, Log.GetRange(Log.Count - 2, 2));

        SoundManager.PlaySE("SE_SWITCH");
        // Playing the same clip again stops the copy already running first, so a stop line falls
        // between the two plays.
        SoundManager.PlaySE("SE_SWITCH");
        Assert.Equal(new[] { "sound: play se_switch volume 1", "sound: stop se_switch", "sound: play se_switch volume 1" }, Log.GetRange(Log.Count - 3, 3));

        SoundManager.SetVolume(0.0f);
        SoundManager.PlaySEOneShot("SE_KANSEI_SUC");
        Assert.Equal("sound: one-shot se_kansei_suc volume 0", Log[^1]);
        Assert.Equal(0.0f, SoundManager.GetVolume());
    }
}

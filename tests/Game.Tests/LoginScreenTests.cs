// Issue 2's jobs from the host start: play as guest, and the settings on the login screen.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginScreenTests
{
    [Fact]
    public void GuestGetsAGuestNameAndTheStatsAlreadyInPlayerPrefs()
    {
        using (Session s = new Session())
        {
            // The stats are written before the guest click, so the screen must show them from
            // PlayerPrefs.
            PlayerPrefs.SetInt("GamesPlayed", 4);
            PlayerPrefs.SetInt("Kills", 12);
            PlayerPrefs.SetInt("Level", 3);
            s.Run("click Canvas/Login/Guest", "wait 0.1");
            string screen = s.Screen;
            // Only the Login panel's own active flag is checked, not its parents'.
            Assert.False(Session.Find<Transform>("Canvas/Login").gameObject.activeSelf);
            string name = Authentication.instance.MyAccount.username;
            // The guest name is drawn from Assets.GuestNames rather than fixed, so only membership
            // in that list is checked.
            Assert.Contains(name, Assets.GuestNames);
            Assert.Contains("Canvas/UserInfo/Welcome: Welcome back, " + name + "!", screen);
            Assert.Contains("Canvas/UserInfo/Level: 3", screen);
            Assert.Contains("Canvas/UserInfo/MpStats/Kills: Kills: 12", screen);
            Assert.Contains("Canvas/UserInfo/MpStats/GamesPlayed: Games played: 4", screen);
            // At Level 3 the experience slider's maximum is 300.
            Assert.Equal(300f, Session.Find<Slider>("Canvas/UserInfo/Experience").maxValue);
        }
    }

    [Fact]
    public void GuestKeepsTheSavedCustomNameOrTheUsernameBeforeTheAt()
    {
        using (Session s = new Session())
        {
            // The saved username holds an address, and the guest name keeps only the part before
            // the at sign.
            PlayerPrefs.SetString("username", "ann@example.com");
            s.Run("click Canvas/Login/Guest");
            Assert.Equal("ann", Authentication.instance.MyAccount.username);
            // A CustomName saved afterwards wins over the username on the next start.
            PlayerPrefs.SetString("CustomName", "Zed");
            using (Session next = s.Restart())
            {
                next.Run("click Canvas/Login/Guest");
                Assert.Contains("Welcome back, Zed!", next.Screen);
            }
        }
    }

    [Fact]
    public void QualityStepsAndIsSaved()
    {
        using (Session s = new Session())
        {
            Assert.Contains("Canvas/Settings/Quality: High", s.Screen);
            // Three Next clicks reach Ultra, saved as 5. One Previous click comes back to Very
            // High, saved as 4.
            s.Run("click Canvas/Settings/NextQuality", "click Canvas/Settings/NextQuality", "click Canvas/Settings/NextQuality");
            Assert.Contains("Canvas/Settings/Quality: Ultra", s.Screen);
            Assert.Equal(5, PlayerPrefs.GetInt("quality"));
            s.Run("click Canvas/Settings/PrevQuality");
            Assert.Contains("Canvas/Settings/Quality: Very High", s.Screen);
            Assert.Equal(4, PlayerPrefs.GetInt("quality"));
        }
    }

    [Fact]
    public void SensitivityIsClampedAndSaved()
    {
        using (Session s = new Session())
        {
            // A value of 15 is clamped to 10 and 0 to 0.1, and the clamped value is what gets
            // saved.
            s.Run("slide Canvas/Settings/Sensitivity 15", "leave Canvas/Settings/Sensitivity");
            Assert.Equal(10f, Settings.instance.Sensitivity);
            Assert.Equal(10f, PlayerPrefs.GetFloat("sensitivity"));
            // A click rather than a leave finishes this slide, and the clamped value is still
            // saved.
            s.Run("slide Canvas/Settings/Sensitivity 0", "click Canvas/Settings/Sensitivity");
            Assert.Equal(0.1f, PlayerPrefs.GetFloat("sensitivity"));
        }
    }

    [Fact]
    public void KeyboardStyleIsSavedAndReadBackOnTheNextStart()
    {
        using (Session s = new Session())
        {
            s.Run("click Canvas/Settings/ZQSD");
            // ZQSD is saved as 1, and the next start's Settings reads it back as
            // KeyboardStyle.zqsd.
            Assert.Equal(1, PlayerPrefs.GetInt("KeyboardStyle"));
            using (Session next = s.Restart())
                Assert.Equal(KeyboardStyle.zqsd, Settings.instance.style);
        }
    }

    [Fact]
    public void VolumeSliderSetsTheListenerAndIsSaved()
    {
        using (Session s = new Session())
        {
            // After a 0.1 s wait, a slider value of 0.25 must be both the listener volume and the
            // saved Volume.
            s.Run("slide Canvas/Settings/Volume 0.25", "wait 0.1");
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("Volume"));
        }
    }
}

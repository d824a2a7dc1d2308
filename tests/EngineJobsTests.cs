using System;
using Games.BattleForNiria.Common.DataContracts;
using UnityEngine;
using Xunit;
using static Tests.GameHost;

namespace Tests
{
    /// <summary>
    /// Jobs that run on the frame loop: energy regeneration (J19), the match-3 countdown, the message box
    /// queue and the sound settings (J42), each through the game's own classes on the booted scene.
    /// </summary>
    public class EngineJobsTests
    {
        [Fact]
        public void TimerTickRaisesPetEnergyAfterTheLevelsRecoverInterval()
        {
            PlayerPet pet = BootWithPet();
            try
            {
                pet.Energy = 10;
                // EnergyRecoverFlow is indexed by level minus one.
                int interval = Game.Configuration.LevelDependentStatsConfig.EnergyRecoverFlow[pet.Level - 1];
                float start = Time.time;

                Assert.True(Engine.RunUntil(() => pet.Energy > 10, (interval + 2) * 30));

                Assert.Equal(11, pet.Energy);
                // Energy rises by exactly one, no sooner than the interval and at most 0.1 after
                // it.
                Assert.InRange(Time.time - start, interval, interval + 0.1f);
            }
            finally
            {
                DropPet();
            }
        }

        [Fact]
        public void StatTrackerAddsTheEnergyEarnedWhileAwayUpToTheCap()
        {
            PlayerPet pet = BootWithPet();
            try
            {
                int interval = Game.Configuration.LevelDependentStatsConfig.EnergyRecoverFlow[pet.Level - 1];
                pet.Energy = 2;

                Engine.SendApplicationPause(true);
                Assert.True(PlayerPrefs.HasKey("CradleTimeStamp"));
                // The stamp lies 5.5 intervals back, which makes 2 + 5 = 7. The half interval adds
                // nothing.
                PlayerPrefs.SetString("CradleTimeStamp", DateTime.UtcNow.AddSeconds(-(5 * interval + interval / 2)).ToString());
                Engine.SendApplicationPause(false);

                Assert.Equal(7, pet.Energy);
                // The stamp is removed on resume, so a later resume cannot count the same time
                // again.
                Assert.False(PlayerPrefs.HasKey("CradleTimeStamp"));

                Engine.SendApplicationPause(true);
                // A day away is more than enough to reach the cap, MaxEnergyWithEffects.
                PlayerPrefs.SetString("CradleTimeStamp", DateTime.UtcNow.AddDays(-1).ToString());
                Engine.SendApplicationPause(false);

                Assert.Equal(pet.MaxEnergyWithEffects, pet.Energy);
            }
            finally
            {
                DropPet();
            }
        }

        [Fact]
        public void Match3TimerCountsDownToTimeEnds()
        {
            GameHost.Reset();
            var go = new GameObject("Timer");
            UIProgressBar bar = go.AddComponent<UIProgressBar>();
            go.AddComponent<TimerProgressbar>();
            Match3Timer timer = go.AddComponent<Match3Timer>();
            timer.defaultTime = 3;
            float endedAt = -1f;
            EventHandler onEnd = (s, e) => endedAt = Time.time;
            // TimeEnds is static, so the handler is removed in the finally block to keep it from
            // firing in later tests.
            Match3Timer.TimeEnds += onEnd;
            try
            {
                timer.StartTimer();
                Assert.Equal("3", timer.Text);
                Assert.Equal(1f, bar.Value);

                Assert.True(Engine.RunUntil(() => endedAt >= 0f, 200));

                // With defaultTime 3, the end event comes at 4 to 4.1 on the clock, with the text
                // and the bar both at 0.
                Assert.InRange(endedAt, 4f, 4.1f);
                Assert.Equal("0", timer.Text);
                Assert.Equal(0f, bar.Value);
            }
            finally
            {
                Match3Timer.TimeEnds -= onEnd;
            }
        }

        [Fact]
        public void PictureLoaderLoadsTheDownloadedImageIntoTheCallersTexture()
        {
            GameHost.Reset();
            // The test assembly is a file that exists for as long as the test runs.
            string url = "file://" + typeof(PictureLoader).Assembly.Location;
            var texture = new Texture2D();

            PictureLoader.Instance.LoadTexture(url, texture);
            Engine.RunFrames(2);

            Assert.Equal(url, texture.name);
        }

        [Fact]
        public void MessageBoxesAreShownOneAtATime()
        {
            BootSettled();
            CloseMessageBoxes();
            // MessageBox builds its view from this prefab builder.
            Resources.PrefabBuilders["UI/MessageBoxInfo"] = BuildInfoView;

            MessageBox first = MessageBox.Show(new MessageBoxInfo("first"));
            MessageBox second = MessageBox.Show(new MessageBoxInfo("second"));
            Assert.True(Engine.RunUntil(() => first.View != null, 30));
            // The extra frames show that the second box waits while the first is still open.
            Engine.RunFrames(30);

            Assert.Null(second.View);
            Assert.Equal("first", Assert.Single(ShownTexts()));

            // Tapping Ok on the first box closes it, and only then is the second box shown.
            first.View.transform.Find("Ok").GetComponent<UIButton>().Tap();
            Assert.True(Engine.RunUntil(() => second.View != null, 30));

            Assert.Equal(DialogResult.Ok, first.Result);
            Assert.Equal("second", Assert.Single(ShownTexts()));
            second.Close();
        }

        [Fact]
        public void SoundButtonTurnsSoundOffForTheNextStart()
        {
            BootSettled();
            Game.Configuration = new GameConfiguration();
            try
            {
                AudioSource music = NewMusic();
                var buttons = new GameObject("SoundButton");
                SoundButton soundButton = buttons.AddComponent<SoundButton>();
                soundButton.onButton = Child(buttons, "On").AddComponent<UIButton>();
                soundButton.offButton = Child(buttons, "Off").AddComponent<UIButton>();
                // Only the On button is wired. SwitchBoth turns both music and effects off, as the
                // asserts below require.
                soundButton.onButton.scriptWithMethodToInvoke = soundButton;
                soundButton.onButton.methodToInvoke = "SwitchBoth";
                Engine.RunFrame();
                Assert.True(music.loop);
                // A second music object in the scene sets up no second track.
                NewMusic();
                // Only one looping source may exist, whatever the number of music objects.
                Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), a => ((AudioSource)a).loop);
                Assert.True(SoundPlayer.Instance != null);

                soundButton.onButton.Tap();

                // The restart reads the settings that the tap saved.
                Engine.Reset();
                Game.LoadApplicationSettings();
                Assert.False(Game.Settings.MusicOn);
                Assert.False(Game.Settings.SfxOn);
                BootScene.Build("127.0.0.1:1");
                Assert.Null(NewMusic());
                Assert.True(SoundPlayer.Instance == null);
                SoundPlayer.PlaySound("ButtonClick");
                Assert.Null(GameObject.Find("AudioSource"));
            }
            finally
            {
                // The saved settings are put back so that later tests start with sound on.
                Game.Settings.MusicOn = true;
                Game.Settings.SfxOn = true;
                Game.SaveApplicationSettings();
            }
        }

        /// <summary>The boot scene after its first frames, when the start scene has been loaded.</summary>
        private static void BootSettled()
        {
            GameHost.Boot();
            Engine.RunFrames(2);
        }

        private static PlayerPet BootWithPet()
        {
            BootSettled();
            Game.Configuration = new GameConfiguration();
            Game.MyPet = TypesConverter.PetDtoToPlayerPet(new PetDTO { Id = "pet-1", Nickname = "Pet", Genome = "_1_1_1_0" });
            return Game.MyPet;
        }

        /// <summary>A scene's music object (under a main camera, which BackgroundMusic needs); null if it destroyed itself.</summary>
        private static AudioSource NewMusic()
        {
            new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
            var go = new GameObject("Music", typeof(AudioSource));
            BackgroundMusic music = go.AddComponent<BackgroundMusic>();
            // A destroyed Unity object tests false here, so a music object that destroyed itself
            // gives null.
            return music ? go.GetComponent<AudioSource>() : null;
        }

        private static void BuildInfoView(GameObject root)
        {
            MessageBoxInfoView view = root.AddComponent<MessageBoxInfoView>();
            SetField(view, "textMessage", Child(root, "Text").AddComponent<SpriteText>());
            SetField(view, "okButton", Child(root, "Ok").AddComponent<UIButton>().gameObject);
            SetField(view, "shareFrameMobile", Child(root, "ShareMobile"));
            SetField(view, "shareFrameVk", Child(root, "ShareVk"));
        }

        private static string[] ShownTexts()
        {
            UnityEngine.Object[] views = UnityEngine.Object.FindObjectsOfType(typeof(MessageBoxInfoView));
            return Array.ConvertAll(views, v => ((Component)v).transform.Find("Text").GetComponent<SpriteText>().Text);
        }
    }
}

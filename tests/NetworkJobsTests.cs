/*
 * Runs the client's networking flows end to end. Each test boots a fresh client against
 * GameHost.Server, waits for the StartMobile screen, taps buttons by their object names and waits
 * frame by frame until the connection state, loaded level and Game statics reach expected values.
 * The constructor installs level builders for the start and pet selection scenes.
 * BuildPetSelection registers pet body prefabs and records their paths in addedPrefabs, so Dispose
 * removes only those. Dispose also clears the server's required client version, resets the session
 * statics through ForgetSession and resets the engine, because the tests share these statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The networking jobs (J1–J4, J7–J13) from their start, through the game's own screens, locations
    /// and strategies against the server stand-in on a free loopback port. The start screen is the
    /// StartMobile scene of the start program (BootScene.BuildStartMobile).
    /// </summary>
    public class NetworkJobsTests : IDisposable
    {
        /// <summary>
        /// Static because BuildPetSelection is a static level builder; it holds only the paths this
        /// class registered, so Dispose leaves other builders alone.
        /// </summary>
        private static readonly List<string> addedPrefabs = new List<string>();

        public NetworkJobsTests()
        {
            // Scenes are built by these delegates when the game loads a level by name.
            Application.LevelBuilders["StartMobile"] = BootScene.BuildStartMobile;
            Application.LevelBuilders["PetSelection"] = BuildPetSelection;
        }

        public void Dispose()
        {
            Application.LevelBuilders.Remove("StartMobile");
            Application.LevelBuilders.Remove("PetSelection");
            foreach (string path in addedPrefabs)
            {
                Resources.PrefabBuilders.Remove(path);
            }
            addedPrefabs.Clear();
            if (GameHost.Server != null)
            {
                // Cleared so a version demand set by one test does not refuse the next test's
                // client.
                GameHost.Server.RequiredClientVersion = null;
            }
            ForgetSession();
            // The engine is reset last, after ForgetSession has left the location and dropped the
            // pet.
            Engine.Reset();
        }

        [Fact]
        public void ConfigsAreLoadedOnConnectKeptWhenActualAndRefusedToAnOldClient()
        {
            StartScreen();

            // Connecting loads the server catalog's configs; the update panel stays hidden while
            // the client's version is accepted.
            Assert.Equal(GameHost.Server.Catalog.ConfigsVersion, Game.Configuration.Version);
            Assert.False(Controller().updateView.active);

            GameConfiguration loaded = Game.Configuration;
            Reconnect();
            // Same rather than Equal: with an unchanged version the loaded configuration object is
            // kept, not downloaded again.
            Assert.Same(loaded, Game.Configuration);

            // Appending ".1" gives a required version unequal to the running client's, so the
            // reconnect shows the update panel and still keeps the old configuration.
            GameHost.Server.RequiredClientVersion = Game.ClientVersion + ".1";
            Reconnect();
            Assert.True(Controller().updateView.active);
            Assert.Same(loaded, Game.Configuration);
        }

        [Fact]
        public void FastRegistrationAndPetSelectionEnterTheHouseSynchronized()
        {
            StartScreen();

            string genome = SignUpOnScreens();

            Assert.Equal(StateType.Synchronized, State());
            Assert.Equal("House_Room00", Application.loadedLevelName);
            Assert.Equal(LocationNames.House_Room00, Game.CurrentLocation.Name);
            // Single also checks that the registration made exactly one user on the server.
            User user = GameHost.Server.Store.Users.Single();
            Assert.Equal(genome, user.Pet.Genome);
            Assert.Equal(genome, Game.MyPet.Genom.ToString());
            // Both the last user id and the client version are saved locally after registering.
            Assert.Equal(user.Id, SavesManager.LastUserId);
            Assert.Equal(Game.ClientVersion, PlayerPrefs.GetString("ClientVersion"));
        }

        [Fact]
        public void ACreatePetAnswerHoldingAnEmptyPetLeavesTheClientAuthenticated()
        {
            GameHost.BootWithServer();
            PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ApplicationRegistration();
            GameHost.WaitForState(StateType.Authenticated);
            // A CreatePet response whose Pet parameter is null, fed straight to
            // OnOperationResponse with no request sent.
            var noPet = new Dictionary<byte, object> { { ParameterCode.Pet, null } };

            PhotonServer.Instance.OnOperationResponse(new OperationResponse { OperationCode = (byte)ProfileSetupOperationsEnum.CreatePet, Parameters = noPet });

            // The null pet must not advance the session to Synchronized.
            Assert.Equal(StateType.Authenticated, State());
        }

        [Fact]
        public void LoginWithNicknameAndPasswordGoesToPetSelection()
        {
            StartScreen();
            // A user added straight to the store; after login it reaches pet selection and the
            // session stays Authenticated, not Synchronized.
            User user = AddUser("Nick Name");

            Login(user.Username, user.Password);

            Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "PetSelection"), "pet selection");
            Assert.Equal(StateType.Authenticated, State());
            Assert.Equal(user.Id, Game.UserInfo.ID);
            Assert.Equal(user.Id, SavesManager.LastUserId);
        }

        [Fact]
        public void LoginRefusesABadNameAndAWrongPassword()
        {
            StartScreen();
            User user = AddUser("Nick Name");
            UIStartController controller = Controller();
            bool failed = false;
            EventHandler<LoginFaildEventArgs> onFailed = (sender, e) => failed = true;
            AuthenticationStrategy.LoginFailed += onFailed;
            try
            {
                // The name "ab" is refused before anything is sent: the error shows, the screen is
                // not locked, the state stays Connected and LoginFailed is not raised.
                Login("ab", user.Password);
                // Ten frames give any late response time to arrive before checking that nothing
                // changed.
                Engine.RunFrames(10);

                Assert.Equal(LocalizedData.GetString("Code.UIStartController.IncorrectLogin"), controller.loginErrorText.Text);
                Assert.True(controller.loginErrorText.gameObject.active);
                Assert.False(ScreenLocker.IsLocked);
                Assert.Equal(StateType.Connected, State());
                Assert.False(failed);

                // A LastUser entry is present during the wrong-password attempt, so the checks
                // below show a failed login leaves SavesManager.HasUserId false regardless.
                PlayerPrefs.SetString("LastUser", "someone");
                controller.loginName.Text = user.Username;
                controller.loginPass.Text = "wrong";
                Tap("ServerLogin");
                Assert.True(GameHost.RunUntil(() => failed), "login failed");

                Assert.Equal(LocalizedData.GetString("Code.Common.IvalidCredentials"), controller.loginErrorText.Text);
                Assert.False(ScreenLocker.IsLocked);
                Assert.Equal(StateType.Connected, State());
                Assert.False(SavesManager.HasUserId);
                // The start screen stays on its login panel for another try.
                Assert.Equal("01-Login", controller.panelManager.CurrentPanel.name);
            }
            finally
            {
                AuthenticationStrategy.LoginFailed -= onFailed;
            }
        }

        [Fact]
        public void ResumeAfterARestartUsesTheLocalSaveWhenTimestampsMatch()
        {
            StartScreen();
            SignUpOnScreens();
            User user = GameHost.Server.Store.Users.Single();
            int money = Game.MyPet.Balance.Virtual;
            // The store is changed under SyncRoot; without Store.Touch the user's timestamp still
            // matches the local save, so the resume shows money, not money + 100.
            lock (GameHost.Server.SyncRoot)
            {
                user.Pet.VirtualMoney += 100;
            }

            RestartClient();
            // doHaveGo being active shows the restarted client found a save to resume.
            Assert.True(Controller().doHaveGo.active);
            Resume();

            Assert.Equal(LocationNames.House_Room00, Game.LastLocationName);
            Assert.Equal(user.Id, Game.UserInfo.ID);
            Assert.Equal(money, Game.MyPet.Balance.Virtual);
        }

        [Fact]
        public void ResumeAfterARestartDownloadsThePetWhenTimestampsDiffer()
        {
            StartScreen();
            SignUpOnScreens();
            User user = GameHost.Server.Store.Users.Single();
            int money = Game.MyPet.Balance.Virtual;
            lock (GameHost.Server.SyncRoot)
            {
                user.Pet.VirtualMoney += 100;
                // Touch changes the user's timestamp, so on resume it differs from the local save,
                // the pet is downloaded with money + 100 and the saved timestamp becomes the
                // server's.
                Store.Touch(user);
            }

            RestartClient();
            Resume();

            Assert.Equal(money + 100, Game.MyPet.Balance.Virtual);
            Assert.Equal(user.Timestamp, SavesManager.PetSaveData.Timestamp);
        }

        [Fact]
        public void ClearSavesForgetsTheSavedUser()
        {
            StartScreen();
            SignUpOnScreens();
            string id = Game.UserInfo.ID;
            RestartClient();
            UIStartController controller = Controller();
            Assert.True(controller.doHaveGo.active);

            // Clearing drops the saved user id and both per-user keys, and the start screen
            // switches to its no-save view.
            Tap("ClearSaves");

            Assert.False(SavesManager.HasUserId);
            Assert.False(PlayerPrefs.HasKey("User_" + id));
            Assert.False(PlayerPrefs.HasKey("Pet_" + id));
            Assert.True(controller.dontHaveGo.active);
            Assert.False(controller.doHaveGo.active);
        }

        [Fact]
        public void ChangeLocationEntersEachLocationThroughTheServer()
        {
            StartScreen();
            SignUpOnScreens();

            // The list ends on House_Room00, so the test finishes back in the house it started in.
            foreach (LocationNames name in new[] { LocationNames.Map, LocationNames.Arena, LocationNames.Tower, LocationNames.Shop,
                LocationNames.Bank, LocationNames.Lab, LocationNames.Training, LocationNames.House_Room01, LocationNames.House_Room00 })
            {
                Location location = LocationManager.ChangeLocation(name);
                Assert.Equal(name, location.Name);

                // Each change must make the returned location current and load the scene named
                // like the enum value.
                Assert.True(GameHost.RunUntil(() => Game.CurrentLocation == location && Application.loadedLevelName == name.ToString()), name.ToString());
                Assert.Equal(name, Game.LastLocationName);
            }

            // A location the factory has no case for is not entered; the current one stays.
            Location house = Game.CurrentLocation;
            Assert.Null(LocationManager.ChangeLocation(LocationNames.Ocean));
            // EnterToGame with Park must not replace the house either.
            LocationManager.EnterToGame(LocationNames.Park, true);
            Assert.Same(house, Game.CurrentLocation);
        }

        [Fact]
        public void ADroppedConnectionIsReconnectedReloggedAndResynchronized()
        {
            StartScreen();
            SignUpOnScreens();
            Location house = Game.CurrentLocation;
            User user = GameHost.Server.Store.Users.Single();

            // True only when the server had a live connection for this user to drop.
            Assert.True(GameHost.Server.DropConnection(user.Id));
            Assert.True(GameHost.RunUntil(() => State() == StateType.Disconnected), "disconnected");
            Assert.True(ScreenLocker.IsLocked);
            // While disconnected the screen is locked and timeScale is 0, pausing the game; both
            // are undone once resynchronized.
            Assert.Equal(0f, Time.timeScale);

            Assert.True(GameHost.RunUntil(() => State() == StateType.Synchronized && !ScreenLocker.IsLocked), "resynchronized");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(user.IsOnline);
            // Same instance: the reconnect relogs and resynchronizes without creating a new
            // location.
            Assert.Same(house, Game.CurrentLocation);
            Assert.Equal("House_Room00", Application.loadedLevelName);
        }

        [Fact]
        public void LogOutAndTheServersExitGameEventReturnToTheStartScreen()
        {
            StartScreen();
            SignUpOnScreens();
            User user = GameHost.Server.Store.Users.Single();

            LocationManager.ExitToStartMenu();

            // Checked before any frame runs: logging out clears the current location at once.
            Assert.Null(Game.CurrentLocation);
            WaitForStartScreen();
            Assert.False(user.IsOnline);
            Assert.True(Controller().doHaveGo.active);

            Resume();
            // The server pushes its exit event to the resumed session; the client must drop its
            // location, return to StartMobile and leave the user offline.
            Assert.True(GameHost.Server.SendExitGame(user.Id));

            Assert.True(GameHost.RunUntil(() => Game.CurrentLocation == null && Application.loadedLevelName == "StartMobile"), "exit game");
            WaitForStartScreen();
            Assert.False(user.IsOnline);
        }

        [Fact]
        public void TutorialsRegisterStepRegistersAndCreatesTheChosenPet()
        {
            StartScreen();
            Tap("GoToTutor");
            Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "TutorPetSelection"), "tutorial");
            // The tutorial's steps up to the last: the pet chosen on PetSelectionTutorialView, then the RegisterView step.
            TutorialData.SelectedPet = new Pet("Tutor", new Genom("_1_0_2_0"));
            UIButton register = RegisterStep();
            // Two steps before it, neither with an arrow: a house step with an empty lock entry that moves on after a
            // delay, and a rigging step whose item is dragged onto its slot. Each step's UI lock holds while it is shown.
            var steps = new GameObject("Steps");
            // Kept inactive while the steps and their fields are wired, and activated only once
            // the whole chain is set.
            steps.active = false;
            HouseTutorialView house = GameHost.Wire(steps.AddComponent<HouseTutorialView>());
            RiggingTutorialView rig = GameHost.Wire(steps.AddComponent<RiggingTutorialView>());
            UIButton houseTap = new GameObject("HouseTap").AddComponent<UIButton>();
            UIButton rigItem = new GameObject("RigItem").AddComponent<UIButton>();
            // One chained assignment sets all three flags to true.
            rigItem.isDraggable = rig.triggerIsDraggable = house.moveNextDelayed = true;
            house.moveNextDelay = 0.1f;
            GameHost.SetField(house, "trigger", houseTap);
            GameHost.SetField(rig, "trigger", rigItem);
            GameHost.SetField(house, "arrow", null);
            GameHost.SetField(rig, "arrow", null);
            BoxCollider houseLock = new GameObject("HouseLock").AddComponent<BoxCollider>();
            BoxCollider rigLock = new GameObject("RigLock").AddComponent<BoxCollider>();
            ((List<BoxCollider>)GameHost.GetField(house, "locks")).AddRange(new[] { houseLock, null });
            ((List<BoxCollider>)GameHost.GetField(rig, "uiLocks")).Add(rigLock);
            // Step order is house, rigging, then the RegisterView made by RegisterStep, found by
            // type.
            GameHost.SetField(steps.AddComponent<TutorialViewsController>(), "tutorialViews",
                new List<TutorialView> { house, rig, (RegisterView)UnityEngine.Object.FindObjectOfType(typeof(RegisterView)) });
            steps.active = true;
            // On activation only the first step's lock is enabled.
            Assert.True(houseLock.enabled);
            Assert.False(rigLock.enabled);

            houseTap.Tap();
            // With moveNextDelayed and a 0.1 s delay, the rigging step is not enabled on the tap
            // itself, so the test waits frames for it.
            Assert.True(GameHost.RunUntil(() => rig.enabled));
            Assert.False(houseLock.enabled);
            Assert.True(rigLock.enabled);
            rigItem.DragDrop(new GameObject("Slot"));
            // Dropping the dragged item finishes the rigging step and releases its lock.
            Assert.False(rigLock.enabled);

            // The register tap registers the account and creates the selected pet.
            register.Tap();

            Assert.True(GameHost.RunUntil(() => State() == StateType.Synchronized && Application.loadedLevelName == "House_Room00"), "house");
            User user = GameHost.Server.Store.Users.Single();
            Assert.Equal("_1_0_2_0", user.Pet.Genome);
            Assert.Equal("_1_0_2_0", Game.MyPet.Genom.ToString());
            Assert.Equal(LocationNames.House_Room00, Game.CurrentLocation.Name);
            Assert.Equal(user.Id, SavesManager.LastUserId);

            // The house's help button marks the house's help as seen.
            TutorialController help = new GameObject("Help").AddComponent<TutorialController>();
            help.TutorialBtn = new GameObject("HelpButton", typeof(UIButton));
            help.CreateTutorialBtn();
            help.transform.Find("tutorial_btn").GetComponent<UIButton>().Tap();
            // After the help tap only the second of the ten flags is 1.
            Assert.Equal("0100000000", PlayerPrefs.GetString("TutorialEnable_" + user.Id));
        }

        // ---- helpers ----

        /// <summary>A fresh client on a fresh server, at the start screen once the configs are synchronized.</summary>
        private static void StartScreen()
        {
            GameHost.BootWithServer();
            WaitForStartScreen();
        }

        private static void WaitForStartScreen()
        {
            // All five must hold at once: start scene loaded, Connected, configuration present
            // with a version, and the screen unlocked.
            Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "StartMobile" && State() == StateType.Connected
                && Game.Configuration != null && Game.Configuration.Version != null && !ScreenLocker.IsLocked), "start screen");
        }

        /// <summary>FastReg on the start screen, then SelectPet on the pet selection screen; the selected genome.</summary>
        private static string SignUpOnScreens()
        {
            Tap("FastReg");
            PetSelector selector = null;
            Assert.True(GameHost.RunUntil(() => (selector = UnityEngine.Object.FindObjectOfType(typeof(PetSelector)) as PetSelector) != null
                && selector.IsInitialized), "pet selection");
            string genome = selector.GetSelectedPet().Genom.ToString();
            Tap("SelectPet");
            Assert.True(GameHost.RunUntil(() => State() == StateType.Synchronized && Application.loadedLevelName == "House_Room00"), "house");
            return genome;
        }

        private static void Reconnect()
        {
            // Waiting for the lock first keeps the second wait from passing before the drop has
            // been seen; the client then reconnects without help.
            PhotonServer.Instance.Disconnect();
            Assert.True(GameHost.RunUntil(() => ScreenLocker.IsLocked), "disconnected");
            Assert.True(GameHost.RunUntil(() => State() == StateType.Connected && !ScreenLocker.IsLocked), "reconnected");
        }

        /// <summary>The client started again against the same server; the saves stay.</summary>
        private static void RestartClient()
        {
            ForgetSession();
            // Cleared so the restarted client loads its configuration again, as a new process
            // would.
            Game.Configuration = null;
            // Boots against the existing server's port, so the server's store and users remain.
            GameHost.Boot("127.0.0.1:" + GameHost.Server.Port, true);
            WaitForStartScreen();
        }

        /// <summary>The resume button, then the game is entered through the server.</summary>
        private static void Resume()
        {
            Tap("TryResume");
            Assert.True(GameHost.RunUntil(() => State() == StateType.Synchronized && Application.loadedLevelName == "House_Room00"), "resumed");
        }

        private static void Login(string name, string password)
        {
            Tap("GoToLogin");
            UIStartController controller = Controller();
            controller.loginName.Text = name;
            controller.loginPass.Text = password;
            Tap("ServerLogin");
        }

        private static User AddUser(string name)
        {
            // The store is changed under the server's SyncRoot lock, as every test here does.
            lock (GameHost.Server.SyncRoot)
            {
                return GameHost.Server.Store.AddUser(name);
            }
        }

        /// <summary>The tutorial's last step, RegisterView, with its trigger button.</summary>
        private static UIButton RegisterStep()
        {
            var go = new GameObject("RegisterView");
            // Inactive until its trigger and error label are set, then activated with both in
            // place.
            go.active = false;
            RegisterView view = go.AddComponent<RegisterView>();
            UIButton trigger = new GameObject("Register").AddComponent<UIButton>();
            GameHost.SetField(view, "trigger", trigger);
            view.errorLabel = new GameObject("Error").AddComponent<SpriteText>();
            go.active = true;
            return trigger;
        }

        /// <summary>The PetSelection scene: the carousel and its controller with the select button.</summary>
        private static void BuildPetSelection()
        {
            // Every kid body mesh of both genders gets a prefab builder, one per MainMesh path,
            // before the carousel exists.
            foreach (Gender gender in new[] { Gender.Male, Gender.Female })
            {
                foreach (PartsConfig parts in Game.Configuration.PetPartsConfig.GetPartsConfig(Age.Kid, gender))
                {
                    AddPetPrefab(parts.MainMesh);
                }
            }
            var panels = new GameObject("PanelManager");
            // The tag lets the scene's code find the panel manager.
            panels.tag = "PanelManager";
            panels.AddComponent<UIPanelManager>();
            var go = new GameObject("PetSelection");
            UIPetSelectorController controller = go.AddComponent<UIPetSelectorController>();
            controller.petSelector = go.AddComponent<PetSelector>();
            controller.petSelector.petScale = 1f;
            UIButton select = new GameObject("SelectPet").AddComponent<UIButton>();
            // The button calls SelectPet on the controller by method name; Tap("SelectPet") finds
            // it by its object name.
            select.scriptWithMethodToInvoke = controller;
            select.methodToInvoke = "SelectPet";
        }

        /// <summary>A pet body prefab: its renderer, collider and PetView, as the game's pet models have them.</summary>
        private static void AddPetPrefab(string path)
        {
            // A path already registered is skipped, so a mesh shared by both genders is added once
            // and a builder from elsewhere is never recorded for removal.
            if (Resources.PrefabBuilders.ContainsKey(path))
            {
                return;
            }
            addedPrefabs.Add(path);
            Resources.PrefabBuilders[path] = go =>
            {
                go.AddComponent<BoxCollider>();
                Renderer renderer = go.AddComponent<MeshRenderer>();
                go.AddComponent<PetView>().renderers = new List<Renderer> { renderer };
            };
        }

        private static void Tap(string button)
        {
            GameObject go = GameObject.Find(button);
            // Fails the test with the button's name when no object of that name exists.
            Assert.True(go != null, "button " + button);
            go.GetComponent<UIButton>().Tap();
        }

        private static UIStartController Controller()
        {
            return (UIStartController)UnityEngine.Object.FindObjectOfType(typeof(UIStartController));
        }

        private static StateType State()
        {
            return PhotonServer.Instance.CurrentState.StateType;
        }

        /// <summary>The game's session statics as a new process has them.</summary>
        private static void ForgetSession()
        {
            // The location is left and the pet dropped before the user and save statics are
            // cleared.
            GameHost.LeaveLocation();
            GameHost.DropPet();
            Game.UserInfo = null;
            Game.LastLocationName = default(LocationNames);
            SavesManager.UserSaveData = null;
            SavesManager.PetSaveData = null;
            TutorialData.SelectedPet = null;
            // Unlocked so a lock left by a test does not hold the next test's start screen.
            ScreenLocker.Unlock();
        }
    }
}

/*
 * Runs flows that reach Facebook, VK, Twitter and in-app billing through the game's code, the
 * social libraries' static classes and GameHost.Server. Each test sets the settings those classes
 * read (access tokens, the VK viewer, a Twitter user) and reads back what they record, such as
 * posts, wall posts and uploads. Every test runs inside a SocialScope, which snapshots those
 * settings and the prefab, placeholder and level builder tables, installs the share and hint
 * prefab builders, and restores everything on Dispose. The Build methods lay out each window's
 * child objects by name and set its private fields through SetField, so the game's code finds what
 * it looks up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using games.BattleForNiria.Client.Networking;
using GameServerStandIn;
using UnityEngine;
using VK.Core;
using VK.VKApi;
using Xunit;
using static Tests.GameHost;

namespace Tests
{
    /// <summary>
    /// Jobs that end in outside services, run against their stand-ins and the server stand-in: Facebook login (J5),
    /// the VK start (J6), sharing and Facebook linking (J40), the Facebook friends count, and buying money with real
    /// money (J21), which stays unpaid.
    /// </summary>
    public class SocialJobsTests
    {
        /// <summary>
        /// The genome each test's pet is created with once the account reaches pet selection.
        /// </summary>
        private const string Genome = "_0_0_1_0";

        [Fact]
        public void FacebookLoginOnTheStartScreenReachesSynchronizedAfterPetCreation()
        {
            using (new SocialScope())
            {
                UIStartController start = BootStartMobile();
                // The game never registers by Facebook: the account linked its token earlier (J40).
                User user = GameHost.Server.Store.AddUser("FacebookFan");
                // The store links an account to the Store.StableHash of its token, so logging in
                // with the same token finds this user.
                user.FacebookToken = "fb-token-login";
                user.FacebookId = Store.StableHash(user.FacebookToken);
                FacebookAndroid.LoginAccessToken = "fb-token-login";

                // FacebookLogin takes LoginAccessToken as the session's token.
                start.FacebookLogin();

                Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "PetSelection"));
                Assert.Equal(StateType.Authenticated, PhotonServer.Instance.CurrentState.StateType);
                Assert.Equal(user.Id, Game.UserInfo.ID);
                Assert.Equal(user.FacebookId, Game.UserInfo.FacebookId);

                // The pet is created through the strategy directly instead of the pet selection
                // screen.
                PhotonServer.Instance.GetStrategy<ProfileSetupStrategy>().CreatePet(Genome);
                GameHost.WaitForState(StateType.Synchronized);
                Assert.Equal(Genome, user.Pet.Genome);
            }
        }

        [Fact]
        public void FacebookLoginShowsAnErrorWithoutATokenOrForAnUnknownOne()
        {
            using (new SocialScope())
            {
                UIStartController start = BootStartMobile();
                // Without a token the error is shown at once, before any frame runs.
                FacebookAndroid.LoginAccessToken = null;

                start.FacebookLogin();

                Assert.Equal(LocalizedData.GetString("Code.Facebook.LoginError"), start.loginErrorText.Text);

                // An unknown token reaches the server, which refuses it: no user is created, the
                // state stays Connected and the Facebook session ends.
                FacebookAndroid.LoginAccessToken = "fb-token-nobody";
                start.FacebookLogin();

                Assert.True(GameHost.RunUntil(() => start.loginErrorText.Text == LocalizedData.GetString("Code.Common.IvalidCredentials")));
                Assert.Equal(StateType.Connected, PhotonServer.Instance.CurrentState.StateType);
                Assert.Empty(GameHost.Server.Store.Users);
                Assert.False(FacebookAndroid.isSessionValid());
            }
        }

        [Fact]
        public void VkStartRegistersTheUnknownViewerThenLogsInAndReachesSynchronized()
        {
            using (new SocialScope())
            {
                // Connecting runs the VK start with the scope's viewer; no user exists, so one is
                // registered from the viewer's first and last names and then logged in.
                BootVkontakte();

                Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "PetSelection"));
                User user = Assert.Single(GameHost.Server.Store.Users);
                // The VK id is the scope's viewer id 4242.
                Assert.Equal(4242L, user.VkId);
                Assert.Equal("Ivan Petrov", user.Username);
                Assert.Equal(user.Id, Game.UserInfo.ID);

                PhotonServer.Instance.GetStrategy<ProfileSetupStrategy>().CreatePet(Genome);
                GameHost.WaitForState(StateType.Synchronized);
                Assert.NotNull(user.Pet);
            }
        }

        [Fact]
        public void VkStartWithoutTheViewersNameTriesNoLogin()
        {
            using (new SocialScope())
            {
                // With no names the VK start reports an error and sends no registration or login.
                JSCore.FirstName = null;
                JSCore.LastName = null;
                var errors = new List<VKError>();
                Action<VKError> onError = errors.Add;
                VKUtility.ErrorOccurred += onError;
                try
                {
                    BootVkontakte();

                    Assert.True(GameHost.RunUntil(() => errors.Count > 0));
                    // Thirty more frames let any second error or late login show before counting.
                    Frames(30);

                    Assert.Equal(VKError.UserNameReceiveError, Assert.Single(errors));
                    Assert.Empty(GameHost.Server.Store.Users);
                    Assert.Equal(StateType.Connected, PhotonServer.Instance.CurrentState.StateType);
                }
                finally
                {
                    VKUtility.ErrorOccurred -= onError;
                }
            }
        }

        [Fact]
        public void FacebookShareLogsInPostsAndLinksTheAccount()
        {
            using (new SocialScope())
            {
                GameHost.SignUp();
                FacebookAndroid.LoginAccessToken = "fb-token-share";
                // The post count before sharing; exactly one post must be added.
                int posts = Facebook.instance.Posts.Count;
                MessageBox box = ShowShare();

                // The Facebook button sits in the ShareMobile frame of the share box.
                Tap(box, "ShareMobile", "Facebook");

                // The FacebookId being set marks the end of the login, post and link sequence.
                Assert.True(GameHost.RunUntil(() => Game.UserInfo.FacebookId != null));
                Facebook.Post post = Facebook.instance.Posts.Last();
                Assert.Equal(posts + 1, Facebook.instance.Posts.Count);
                Assert.Equal("My pet reached level 2!", post.Message);
                Assert.Equal("https://twitter.com/examplestudio", post.Link);
                Assert.Equal("https://images.example/share-icon.png", post.LinkToImage);

                // The linked id is the hash of the share token, the same on the client, in the
                // store and in the saved user entry.
                long facebookId = Store.StableHash("fb-token-share");
                Assert.Equal(facebookId, Game.UserInfo.FacebookId);
                Assert.Equal(facebookId, GameHost.Server.Store.FindById(Game.UserInfo.ID).FacebookId);
                Assert.Contains(facebookId.ToString(), PlayerPrefs.GetString("User_" + Game.UserInfo.ID));
                // Thirty frames give the linked message time to be queued.
                Frames(30);
                Assert.Contains(MessageBox.GetQueue(), m => m.ViewInitializer.Text == LocalizedData.GetString("Code.Facebook.Linked"));
            }
        }

        [Fact]
        public void TwitterShareFromTheQuestWindowWaitsForASuccessfulLogin()
        {
            using (new SocialScope())
            {
                GameHost.Boot();
                Engine.RunFrames(2);
                // The builder must be registered before Instantiate loads the window.
                Resources.PrefabBuilders["UI/QuestComletedWindow"] = BuildQuestWindow;
                var window = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/QuestComletedWindow"));
                window.GetComponent<QuestComplitedWindow>().Initialize(new QuestAward(), "Lost Egg", "npc_elder");
                Engine.RunFrame();
                string text = string.Format(LocalizedData.GetString("Code.Quests.QuestComplitedShare"), "Lost Egg") + " via @examplestudio #examplestudio";
                int posts = TwitterAndroid.Posts.Count;
                // No username means no Twitter user is logged in.
                TwitterAndroid.Username = null;

                window.transform.Find("Twitter").GetComponent<UIButton>().Tap();

                // The first tap posts nothing and leaves no login in progress.
                Assert.Equal(posts, TwitterAndroid.Posts.Count);
                Assert.False(TwitterUtility.TwitterLogining);

                TwitterAndroid.Username = "petfan";
                window.transform.Find("Twitter").GetComponent<UIButton>().Tap();

                // The text appears twice only after the second tap, when a user is logged in.
                Assert.Equal(new[] { text, text }, TwitterAndroid.Posts.Skip(posts));
            }
        }

        [Fact]
        public void VkShareUploadsTheAppIconAndPostsWithItOnTheViewersWall()
        {
            using (new SocialScope())
            {
                BootVkontakte();
                // Sharing needs the VK session, reached once pet selection is loaded.
                Assert.True(GameHost.RunUntil(() => Application.loadedLevelName == "PetSelection"));
                int posts = JSCore.WallPosts.Count;
                bool saved = false;
                Action onSaved = () => saved = true;
                VKUtility.WallPostSaved += onSaved;
                try
                {
                    Tap(ShowShare(), "ShareVk", "Vk");

                    // WallPostSaved marks the end of the upload and post sequence.
                    Assert.True(GameHost.RunUntil(() => saved));
                }
                finally
                {
                    VKUtility.WallPostSaved -= onSaved;
                }

                JSCore.WallPost post = JSCore.WallPosts.Last();
                VKRequests.PhotoUpload upload = VKRequests.Uploads.Last();
                Assert.Equal(posts + 1, JSCore.WallPosts.Count);
                Assert.Equal("4242", post.OwnerId);
                Assert.Equal("My pet reached level 2!", post.Message);
                // The attachment is the photo uploaded under the viewer's id 4242.
                Assert.StartsWith("photo4242_", post.Attachments);
                Assert.Equal("AppIcon", upload.Image.name);
                Assert.Equal(VKRequests.UploadUrl, upload.Url);
                // The game view is shown again after the post.
                Assert.True(JSCore.UnityShown);
            }
        }

        [Fact]
        public void FriendsButtonAsksForTheFacebookFriendsCountOnlyWithASession()
        {
            using (new SocialScope())
            {
                GameHost.SignUp();
                var counts = new List<int>();
                EventHandler<FriendsCountReceivedEventArgs> onCount = (s, e) => counts.Add(e.Count);
                CommonAuthorisedStrategy.FriendsCountReceived += onCount;
                try
                {
                    // The tag lets the menu find its panel manager.
                    new GameObject("PanelManager", typeof(UIPanelManager)).tag = "PanelManager";
                    UIMainMenuController menu = new GameObject("MainMenu").AddComponent<UIMainMenuController>();

                    // The first call has no Facebook session and asks nothing; after the login the
                    // second call asks once, so exactly one count, 0, arrives.
                    menu.Friends();
                    FacebookAndroid.LoginAccessToken = "fb-token-friends";
                    FacebookUtility.Login();
                    menu.Friends();

                    Assert.True(GameHost.RunUntil(() => counts.Count > 0));
                    Frames(30);
                    Assert.Equal(0, Assert.Single(counts));
                }
                finally
                {
                    CommonAuthorisedStrategy.FriendsCountReceived -= onCount;
                }
            }
        }

        [Fact]
        public void BuyingMoneyEndsUnpaidAndTheServerRefusesAnUnverifiedReceipt()
        {
            using (new SocialScope())
            {
                // Both builders are set before the window is shown, since the window loads the
                // slot prefab while it is built.
                Resources.PrefabBuilders["UI/BillingWindow"] = BuildBillingWindow;
                Resources.PrefabBuilders["UI/BillingSlot"] = BuildBillingSlot;
                GameHost.SignUp();
                int real = Game.MyPet.Balance.Real;
                int virtualMoney = Game.MyPet.Balance.Virtual;
                int serverRefusals = 0;
                EventHandler<EventArgs> onRefused = (s, e) => serverRefusals++;
                CommonAuthorisedStrategy.PurchaseFailed += onRefused;
                try
                {
                    // UIPetStats.AddMoney ("+" button).
                    PurchaseManager.Instance.BuyMoney(true);
                    BillingWindow window = (BillingWindow)UnityEngine.Object.FindObjectOfType(typeof(BillingWindow));
                    BillingSlotView[] slots = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(BillingSlotView)), s => (BillingSlotView)s);
                    // Four products, compared sorted so the slots' order does not matter.
                    Assert.Equal(new[] { "coins_100", "coins_500", "diamonds_10", "diamonds_50" }, slots.Select(s => s.ProductId).OrderBy(id => id));
                    BillingSlotView diamonds = slots.Single(s => s.ProductId == "diamonds_10");
                    Assert.Equal("10", diamonds.mainLabel.Text);
                    Assert.Equal("1.99 USD", diamonds.costLabel.Text);

                    // The purchase ends unpaid: one purchase error is shown and the close button
                    // is enabled again.
                    diamonds.transform.Find("Buy").GetComponent<UIButton>().Tap();

                    Assert.True(GameHost.RunUntil(() => PurchaseErrorsShown() == 1));
                    Assert.True(window.transform.Find("Close").GetComponent<UIButton>().controlIsEnabled);

                    // A signed purchase that is not genuine goes to the server, which refuses it:
                    // PurchaseFailed fires once and a second error is shown.
                    IABAndroidManager.RaisePurchaseSignatureVerified(new Hashtable
                    {
                        { "signedData", "{\"productId\":\"diamonds_10\",\"purchaseToken\":\"made-up\"}" },
                        { "signature", "not-a-signature" }
                    });

                    Assert.True(GameHost.RunUntil(() => serverRefusals == 1));
                    Assert.Equal(2, PurchaseErrorsShown());
                    // Unity's overloaded comparison makes this check that the window was not
                    // destroyed.
                    Assert.True(window != null);
                    Assert.Equal(real, Game.MyPet.Balance.Real);
                    Assert.Equal(virtualMoney, Game.MyPet.Balance.Virtual);
                    // Neither balance changed, on the client or in the store.
                    Assert.Equal(real, GameHost.Server.Store.FindById(Game.UserInfo.ID).Pet.RealMoney);
                }
                finally
                {
                    CommonAuthorisedStrategy.PurchaseFailed -= onRefused;
                }
            }
        }

        /// <summary>Boots against a fresh server with the StartMobile scene (phones) and returns its controller.</summary>
        private static UIStartController BootStartMobile()
        {
            // Registered on each call because SocialScope restores the level builders after every
            // test.
            Application.LevelBuilders["StartMobile"] = BootScene.BuildStartMobile;
            GameHost.BootWithServer();
            return (UIStartController)UnityEngine.Object.FindObjectOfType(typeof(UIStartController));
        }

        /// <summary>Boots the web player (the VK iframe) against a fresh server; the VK start runs on connecting.</summary>
        private static void BootVkontakte()
        {
            // The web player flag picks the VK start scene.
            Application.isWebPlayer = true;
            Application.LevelBuilders["StartVkontakte"] = BootScene.BuildStartVkontakte;
            GameHost.BootWithServer();
        }

        private static MessageBox ShowShare()
        {
            MessageBox box = MessageBox.Show(new MessageBoxShare("Level 2!", "My pet reached level 2!", null, 25, 0, true));
            // Waits for the view so the share frames can be found in it.
            Assert.True(GameHost.RunUntil(() => box.View != null));
            return box;
        }

        private static void Tap(MessageBox box, string frame, string button)
        {
            box.View.transform.Find(frame).Find(button).GetComponent<UIButton>().Tap();
        }

        private static int PurchaseErrorsShown()
        {
            // Counts queued boxes whose text is the localized purchase error.
            return MessageBox.GetQueue().Count(m => m.ViewInitializer.Text == LocalizedData.GetString("Code.PurchaseManager.PurchaseError"));
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
                // Five milliseconds of sleep per frame give background responses time to arrive;
                // 30 frames wait at least 150 ms.
                System.Threading.Thread.Sleep(5);
            }
        }

        private static void BuildShareView(GameObject root)
        {
            MessageBoxShareView view = root.AddComponent<MessageBoxShareView>();
            // Each private field is set by name on a child object named for its role.
            SetField(view, "textMessage", Child(root, "Text").AddComponent<SpriteText>());
            SetField(view, "okButton", Child(root, "Ok").AddComponent<UIButton>().gameObject);
            SetField(view, "itemInfo", Child(root, "Item").AddComponent<SpriteText>());
            SetField(view, "moneyInfo", Child(Child(root, "Money"), "Text").AddComponent<SpriteText>());
            SetField(view, "expInfo", Child(Child(root, "Experience"), "Text").AddComponent<SpriteText>());
            SetField(view, "iconPivot", Child(root, "Icon").transform);
            GameObject mobile = Child(root, "ShareMobile");
            GameObject vk = Child(root, "ShareVk");
            SetField(view, "shareFrameMobile", mobile);
            SetField(view, "shareFrameVk", vk);
            SetField(view, "shareFacebookButton", Child(mobile, "Facebook").AddComponent<UIButton>());
            SetField(view, "shareTwitterButton", Child(mobile, "Twitter").AddComponent<UIButton>());
            SetField(view, "shareVkButton", Child(vk, "Vk").AddComponent<UIButton>());
        }

        private static void BuildQuestWindow(GameObject root)
        {
            QuestComplitedWindow window = root.AddComponent<QuestComplitedWindow>();
            SetField(window, "scrollList", Child(root, "List").AddComponent<UIScrollList>());
            SetField(window, "captionLabel", Child(root, "Caption").AddComponent<SpriteText>());
            SetField(window, "iconPivot", Child(root, "Icon").transform);
            SetField(window, "okButton", Child(root, "Ok").AddComponent<UIButton>());
            SetField(window, "twButton", Child(root, "Twitter").AddComponent<UIButton>());
            SetField(window, "fbButton", Child(root, "Facebook").AddComponent<UIButton>());
        }

        internal static void BuildBillingWindow(GameObject root)
        {
            BillingWindow window = root.AddComponent<BillingWindow>();
            SetField(window, "scrollList", Child(root, "List").AddComponent<UIScrollList>());
            // Each of the five icon fields gets an empty child of the same name.
            foreach (string icon in new[] { "coin", "coinPrize", "diamond", "diamondPrize", "lockObject" })
            {
                SetField(window, icon, Child(root, icon));
            }
            // Loads through Resources, so the BillingSlot builder must already be registered when
            // the window is built.
            SetField(window, "slotPrefab", Resources.Load("UI/BillingSlot"));
            SetField(window, "captionLabel", Child(root, "Caption").AddComponent<SpriteText>());
            SetField(window, "infoLabel", Child(root, "Info").AddComponent<SpriteText>());
            SetField(window, "iconPivot", Child(root, "Icon").transform);
            SetField(window, "closeButton", Child(root, "Close").AddComponent<UIButton>());
        }

        internal static void BuildBillingSlot(GameObject root)
        {
            BillingSlotView slot = root.AddComponent<BillingSlotView>();
            SetField(slot, "buyButton", Child(root, "Buy").AddComponent<UIButton>());
            // The slot's labels and icons are public fields, set directly; only buyButton goes
            // through SetField.
            slot.mainLabel = Child(root, "Main").AddComponent<SpriteText>();
            slot.mainIcon = Child(root, "MainIcon").transform;
            slot.extraLabel = Child(root, "Extra").AddComponent<SpriteText>();
            slot.extraIcon = Child(root, "ExtraIcon").transform;
            slot.costLabel = Child(root, "Cost").AddComponent<SpriteText>();
        }

        private static void BuildMessageHint(GameObject root)
        {
            GameObject text = Child(root, "Text");
            text.AddComponent<MeshRenderer>();
            // The hint's text gets a MeshRenderer beside its SpriteText.
            root.AddComponent<TextHint>().message = text.AddComponent<SpriteText>();
        }

        /// <summary>
        /// The stand-ins' settings for one test (a VK viewer "Ivan Petrov", id 4242), the share dialog and hint
        /// prefabs; everything is put back afterwards, sessions ended and open dialogs closed.
        /// </summary>
        private sealed class SocialScope : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so these hold the values from
            /// before the scope overwrites them.
            /// </summary>
            private readonly string facebookToken = FacebookAndroid.LoginAccessToken;
            private readonly string twitterUser = TwitterAndroid.Username;
            private readonly string[] viewer = { JSCore.ViewerId, JSCore.AuthKey, JSCore.FirstName, JSCore.LastName };
            private readonly bool webPlayer = Application.isWebPlayer;
            private readonly GameType gameType = Game.Type;
            /// <summary>
            /// A copy, so builders added during the test do not change the snapshot.
            /// </summary>
            private readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>(Resources.PrefabBuilders);
            private readonly Dictionary<string, Type> placeholders = new Dictionary<string, Type>(Resources.PlaceholderTypes);
            private readonly Dictionary<string, Action> levels = new Dictionary<string, Action>(Application.LevelBuilders);

            public SocialScope()
            {
                JSCore.ViewerId = "4242";
                JSCore.AuthKey = "vk-auth-4242";
                JSCore.FirstName = "Ivan";
                JSCore.LastName = "Petrov";
                Resources.PrefabBuilders["UI/MessageBoxShare"] = BuildShareView;
                Resources.PrefabBuilders["UI/Hints/Message"] = BuildMessageHint;
                // Closing boxes left by earlier tests keeps the queue counts in these tests
                // accurate.
                CloseMessageBoxes();
            }

            public void Dispose()
            {
                // Dialogs are closed, the pet dropped and both sessions logged out before the
                // settings are put back.
                CloseMessageBoxes();
                DropPet();
                FacebookAndroid.logout();
                TwitterAndroid.logout();
                FacebookAndroid.LoginAccessToken = facebookToken;
                TwitterAndroid.Username = twitterUser;
                JSCore.ViewerId = viewer[0];
                JSCore.AuthKey = viewer[1];
                JSCore.FirstName = viewer[2];
                JSCore.LastName = viewer[3];
                Application.isWebPlayer = webPlayer;
                Game.SetGameType(gameType);
                // Each table is handed back its snapshot taken when the scope was made.
                Restore(Resources.PrefabBuilders, prefabs);
                Restore(Resources.PlaceholderTypes, placeholders);
                Restore(Application.LevelBuilders, levels);
            }
        }
    }
}

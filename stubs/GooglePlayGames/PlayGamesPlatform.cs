// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): sign-in, sign-out, achievements; written for this project, not Google's code.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games social platform. Sign-in always succeeds as a local player; achievements
    /// are kept for this instance and listed by ShowAchievementsUI. Every answer comes on a later
    /// frame through Engine.Later.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesClientConfiguration configuration;
        readonly PlayGamesLocalUser user;
        readonly SavedGameClient savedGame;
        // Achievement ids in the order they were first reported.
        readonly List<string> achievements = new List<string>();

        public static bool DebugLogEnabled { get; set; }

        static PlayGamesPlatform()
        {
            // A fresh start has no platform yet; InitializeInstance or Instance makes one.
            Engine.onReset += () => { instance = null; };
        }

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new PlayGamesLocalUser();
            savedGame = new SavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return instance;
            }
        }

        /// <summary>
        /// Makes a new platform with this configuration, signed out, in place of any earlier one.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>
        /// Makes Play Games the Social.Active platform.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        internal bool Authenticated
        {
            get { return user.authenticated; }
        }

        /// <summary>
        /// The saved-game client; it answers with errors unless saved games were enabled in the
        /// configuration.
        /// </summary>
        public ISavedGameClient SavedGame
        {
            get { return savedGame; }
        }

        internal bool SavedGamesEnabled
        {
            get { return configuration.EnableSavedGames; }
        }

        public void SignOut()
        {
            user.SignOut();
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Later(() =>
            {
                bool success = user.authenticated && !string.IsNullOrEmpty(achievementID);
                if (success)
                {
                    if (!achievements.Contains(achievementID))
                    {
                        achievements.Add(achievementID);
                    }
                    Console.WriteLine("achievement " + achievementID);
                }
                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        /// <summary>
        /// Prints the reported achievement ids on one line: "achievements: id1, id2", or
        /// "achievements: none".
        /// </summary>
        public void ShowAchievementsUI()
        {
            if (!user.authenticated)
            {
                return;
            }
            Console.WriteLine("achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
        }
    }

    /// <summary>
    /// The signed-in player: a fixed name and a small generated picture.
    /// </summary>
    class PlayGamesLocalUser : ILocalUser
    {
        public const string PlayerName = "Local Player";

        bool signedIn;
        Texture2D picture;

        public bool authenticated
        {
            get { return signedIn; }
        }

        public string userName
        {
            get { return signedIn ? PlayerName : string.Empty; }
        }

        public Texture2D image
        {
            get
            {
                if (!signedIn)
                {
                    return null;
                }
                if (picture == null)
                {
                    picture = MakePicture(64);
                }
                return picture;
            }
        }

        public void Authenticate(Action<bool, string> callback)
        {
            Engine.Later(() =>
            {
                signedIn = true;
                if (callback != null)
                {
                    callback(true, string.Empty);
                }
            });
        }

        internal void SignOut()
        {
            signedIn = false;
        }

        // A round avatar: a filled disc on a clear background.
        static Texture2D MakePicture(int size)
        {
            Texture2D tex = new Texture2D(size, size);
            Color face = new Color(0.35f, 0.55f, 0.85f, 1f);
            Color clear = new Color(0f, 0f, 0f, 0f);
            float r = size / 2f;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    float dx = x + 0.5f - r;
                    float dy = y + 0.5f - r;
                    tex.SetPixel(x, y, dx * dx + dy * dy <= r * r ? face : clear);
                }
            }
            tex.Apply();
            return tex;
        }
    }
}

// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity's social API), written for this project; not Unity's code.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// The social platform front: everything goes to Social.Active, which PlayGamesPlatform.Activate
    /// sets. Before that a platform with no service is active: nobody signs in and reports fail.
    /// </summary>
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            // A fresh start has no platform active until PlayGamesPlatform.Activate.
            Engine.onReset += () => { active = null; };
        }

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null)
                {
                    active = new NoSocialPlatform();
                }
                return active;
            }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public interface ILocalUser
    {
        string userName { get; }
        Texture2D image { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>
    /// What is active until a real platform is: no service to sign in to. Answers on a later frame.
    /// </summary>
    class NoSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public string userName
        {
            get { return string.Empty; }
        }

        public Texture2D image
        {
            get { return null; }
        }

        public void Authenticate(Action<bool, string> callback)
        {
            Engine.Later(() =>
            {
                if (callback != null)
                {
                    callback(false, "No social platform is active.");
                }
            });
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Later(() =>
            {
                if (callback != null)
                {
                    callback(false);
                }
            });
        }

        public void ShowAchievementsUI()
        {
            // No service, no achievements screen.
        }
    }
}

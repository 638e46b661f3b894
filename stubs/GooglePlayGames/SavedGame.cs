// Stand-in for GooglePlayGames.BasicApi.SavedGame (Google Play Games saved games), written for this project, not Google's code.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Each request passes Check (signed in, then saved games enabled) before its own input check:
    /// OpenWithAutomaticConflictResolution checks the filename, ReadBinaryData checks for open
    /// metadata, and CommitUpdate checks for open metadata and non-null bytes. Only then are files
    /// touched. An IOException turns into InternalError, and the status reaches the callback on a
    /// later frame through Engine.Later. The metadata that CommitUpdate returns is closed, so it
    /// must be opened again before the next read or commit.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>
    /// The changes CommitUpdate makes to a saved game's metadata. Nothing reads a saved game's
    /// description, so the stand-in keeps only the played time.
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;

        public struct Builder
        {
            TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { playedTime = playedTime };
            }
        }
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; internal set; }
        public string Filename { get; internal set; }
        public TimeSpan TotalTimePlayed { get; internal set; }
    }

    /// <summary>
    /// Saved games as files: `persistentDataPath/cloud/FILENAME` holds exactly the bytes last
    /// committed, and `FILENAME.playtime` its played time in ticks. A game never committed reads
    /// as empty data played for no time. Answers come on a later frame.
    /// </summary>
    class SavedGameClient : ISavedGameClient
    {
        // The names the Play Games service accepts.
        static readonly Regex validFilename = new Regex(@"^[a-zA-Z0-9\-._~]{1,100}$");

        readonly PlayGamesPlatform platform;

        internal SavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        static string CloudPath(string filename)
        {
            return Path.Combine(Application.persistentDataPath, "cloud", filename);
        }

        static string PlayTimePath(string filename)
        {
            return CloudPath(filename) + ".playtime";
        }

        SavedGameRequestStatus Check()
        {
            if (!platform.Authenticated)
            {
                return SavedGameRequestStatus.AuthenticationError;
            }
            if (!platform.SavedGamesEnabled)
            {
                return SavedGameRequestStatus.InternalError;
            }
            return SavedGameRequestStatus.Success;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            Engine.Later(() =>
            {
                SavedGameRequestStatus status = Check();
                if (status == SavedGameRequestStatus.Success && (filename == null || !validFilename.IsMatch(filename)))
                {
                    status = SavedGameRequestStatus.BadInputError;
                }
                SavedGameMetadata game = null;
                if (status == SavedGameRequestStatus.Success)
                {
                    string playTime = PlayTimePath(filename);
                    game = new SavedGameMetadata
                    {
                        IsOpen = true,
                        Filename = filename,
                        TotalTimePlayed = File.Exists(playTime) ? new TimeSpan(long.Parse(File.ReadAllText(playTime))) : TimeSpan.Zero
                    };
                }
                completedCallback(status, game);
            });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            Engine.Later(() =>
            {
                SavedGameRequestStatus status = Check();
                if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen))
                {
                    status = SavedGameRequestStatus.BadInputError;
                }
                byte[] data = null;
                if (status == SavedGameRequestStatus.Success)
                {
                    string path = CloudPath(metadata.Filename);
                    try
                    {
                        data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
                    }
                    catch (IOException)
                    {
                        status = SavedGameRequestStatus.InternalError;
                    }
                }
                completedCallback(status, data);
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The bytes are taken now, as the real client sends them with the call.
            byte[] bytes = updatedBinaryData == null ? null : (byte[])updatedBinaryData.Clone();
            Engine.Later(() =>
            {
                SavedGameRequestStatus status = Check();
                if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen || bytes == null))
                {
                    status = SavedGameRequestStatus.BadInputError;
                }
                SavedGameMetadata written = null;
                if (status == SavedGameRequestStatus.Success)
                {
                    string path = CloudPath(metadata.Filename);
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, bytes);
                        TimeSpan playedTime = updateForMetadata.playedTime ?? metadata.TotalTimePlayed;
                        File.WriteAllText(PlayTimePath(metadata.Filename), playedTime.Ticks.ToString());
                        written = new SavedGameMetadata
                        {
                            IsOpen = false,
                            Filename = metadata.Filename,
                            TotalTimePlayed = playedTime
                        };
                    }
                    catch (IOException)
                    {
                        status = SavedGameRequestStatus.InternalError;
                    }
                }
                if (callback != null)
                {
                    callback(status, written);
                }
            });
        }
    }
}

// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and DataSource (Google Play Games plugin), written for this project, not Google's code.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// What the Play Games client is set up with; only the saved-games switch is used.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        readonly bool enableSavedGames;

        PlayGamesClientConfiguration(Builder builder)
        {
            enableSavedGames = builder.savedGames;
        }

        public bool EnableSavedGames
        {
            get { return enableSavedGames; }
        }

        public class Builder
        {
            internal bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }

    /// <summary>
    /// Where a saved game is read from. The stand-in has one copy, the file.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}

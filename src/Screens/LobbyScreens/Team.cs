namespace HockeyAction.Screens.LobbyScreens
{
    /// <summary>
    /// The values of LobbyPlayerSettings.homeAwayTeam for the two sides.
    /// </summary>
    public static class Team
    {
        public const byte Home = (byte)HomeAwayTrainerChoice.HomeTeam;
        public const byte Away = (byte)HomeAwayTrainerChoice.AwayTeam;
    }

    /// <summary>
    /// Where a gamer stands in the lobby: the home side, undecided in the middle, or the away side.
    /// </summary>
    public enum HomeAwayTrainerChoice
    {
        HomeTeam = 0,
        Undecided = 1,
        AwayTeam = 2
    }
}

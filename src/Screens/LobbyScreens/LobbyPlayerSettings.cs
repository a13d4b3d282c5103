/*
 * Holds one player's lobby choices with starting values: home/away flag, team and jersey
 * selections for the player and the computer, ready state, and a default HockeyTeam so the team
 * field is set from construction on.
 */
using HockeyAction.HockeyTeamManagement;

namespace HockeyAction.Screens.LobbyScreens
{
    public class LobbyPlayerSettings
    {
        #region Fields

        public byte homeAwayTeam;
        public byte selectedTeam;
        public bool homeTeamJersey;

        public byte computerTeam;
        public bool computerHomeTeamJersey;

        public HockeyTeam hockeyTeam;

        public bool isReady;

        #endregion

        #region Constructors

        public LobbyPlayerSettings()
        {
            homeAwayTeam = 1;
            selectedTeam = 0;
            homeTeamJersey = true;

            computerTeam = 0;
            computerHomeTeamJersey = true;

            isReady = false;

            // The default team gets 18 default-constructed players plus three defence and three
            // forward lines whose every position refers to player index 0.
            PlayerInformation[] players = new PlayerInformation[18];

            for (int i = 0; i < players.Length; i++)
            {
                players[i] = new PlayerInformation();
            }

            DefenceLine[] defenceLines = new DefenceLine[3];

            for (int i = 0; i < defenceLines.Length; i++)
            {
                defenceLines[i] = new DefenceLine(0, 0);
            }

            ForwardLine[] forwardLines = new ForwardLine[3];

            for (int i = 0; i < forwardLines.Length; i++)
            {
                forwardLines[i] = new ForwardLine(0, 0, 0);
            }

            hockeyTeam = new HockeyTeam("Unknown", "UUU", "", null, null, players, defenceLines, forwardLines);
        }

        #endregion
    }
}

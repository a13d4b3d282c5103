/*
 * Holds one team's roster as a players array, and describes its lines and goalies as integer
 * indexes into that array. Every lookup method therefore returns or takes a slot index rather than
 * a player object. GetAvailablePlayers combines the current defence line, the current forward line
 * and a list of penalized slots into one flag per slot. The two line lookups map a line and a
 * position to a slot, and GetPlayerNumberAndName formats a slot as text for display.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace HockeyAction.HockeyTeamManagement
{
    public class HockeyTeam
    {
        public string teamName;
        public string teamAbbreviation;
        /// <summary>
        /// A path prefix ending in a slash, such as "HockeyTeamTextures/RedTeam/" from
        /// HockeyTeamManager. This class only stores it; the jersey textures arrive already loaded.
        /// </summary>
        public string teamTexturesFolder;
        public Texture2D homeJersey;
        public Texture2D awayJersey;
        public PlayerInformation[] players;
        /// <summary>
        /// Two slot indexes into players. The constructor never sets them, so every team starts
        /// with slots 0 and 1.
        /// </summary>
        public int[] goalies = new int[2]{0,1};
        public DefenceLine[] defenceLines;
        public ForwardLine[] forwardLines;

        /// <summary>
        /// The arrays are kept by reference, not copied. A caller that later writes into the same
        /// arrays changes this team too.
        /// </summary>
        public HockeyTeam(string teamName, string teamAbbreviation, string teamTexturesFolder, Texture2D homeJersey, Texture2D awayJersey, PlayerInformation[] players, DefenceLine[] defenceLines, ForwardLine[] forwardLines)
        {
            this.teamName = teamName;
            this.teamAbbreviation = teamAbbreviation;
            this.teamTexturesFolder = teamTexturesFolder;
            this.homeJersey = homeJersey;
            this.awayJersey = awayJersey;
            this.players = players;
            this.defenceLines = defenceLines;
            this.forwardLines = forwardLines;
        }

        /// <summary>
        /// Returns one flag per slot, true meaning available. Both line indexes must be valid for
        /// their arrays. Each penalty-box entry must be a slot below players.Length, or the marking
        /// loop throws IndexOutOfRangeException.
        /// </summary>
        public bool[] GetAvailablePlayers(List<byte> playersInPenaltyBox, int currentDefenceLine, int currentForwardLine)
        {
            bool[] availablePlayers = new bool[players.Length];
            int[] notAvailablePlayers = null;
            // we construct the notAvailable players al the indexes that are currently on court are not available
            if (playersInPenaltyBox.Count > 1)
            {
                // With two or more penalized players, only the two defencemen and the centre are
                // listed from the ice, followed by every penalized slot. For example, penalized
                // slots {4, 10} give a five-entry list: three line members, then 4 and 10.
                notAvailablePlayers = new int[3 + playersInPenaltyBox.Count];
                notAvailablePlayers[0] = defenceLines[currentDefenceLine].leftDefence;
                notAvailablePlayers[1] = defenceLines[currentDefenceLine].rightDefence;
                notAvailablePlayers[2] = forwardLines[currentForwardLine].center;
                for (int i = 0; i < playersInPenaltyBox.Count; i++)
                {
                    notAvailablePlayers[3 + i] = playersInPenaltyBox[i];
                }
            }
            else if (playersInPenaltyBox.Count == 1)
            {
                // With exactly one penalized player, four skaters are listed, without the right
                // forward, plus that one slot, again five entries in total.
                notAvailablePlayers = new int[4 + playersInPenaltyBox.Count];
                notAvailablePlayers[0] = defenceLines[currentDefenceLine].leftDefence;
                notAvailablePlayers[1] = defenceLines[currentDefenceLine].rightDefence;
                notAvailablePlayers[2] = forwardLines[currentForwardLine].leftForward;
                notAvailablePlayers[3] = forwardLines[currentForwardLine].center;
                for (int i = 0; i < playersInPenaltyBox.Count; i++)
                {
                    notAvailablePlayers[4 + i] = playersInPenaltyBox[i];
                }
            }
            else
            {
                // With nobody penalized, all five skaters of the current lines are listed.
                notAvailablePlayers = new int[5];
                notAvailablePlayers[0] = defenceLines[currentDefenceLine].leftDefence;
                notAvailablePlayers[1] = defenceLines[currentDefenceLine].rightDefence;
                notAvailablePlayers[2] = forwardLines[currentForwardLine].leftForward;
                notAvailablePlayers[3] = forwardLines[currentForwardLine].center;
                notAvailablePlayers[4] = forwardLines[currentForwardLine].rightForward;
            }
            // Construct the boolean array of available players
            for (int i = 0; i < availablePlayers.Length; i++)
            {
                // Every slot starts as available, including slots that belong to no line, so only
                // listed slots end up false.
                availablePlayers[i] = true;
            }
            if (notAvailablePlayers != null)
            {
                for (int i = 0; i < notAvailablePlayers.Length; i++)
                {
                    // A slot listed twice, such as a line member who is also in the penalty box,
                    // is simply set false again without harm.
                    availablePlayers[notAvailablePlayers[i]] = false;
                }
            }
            return availablePlayers;
        }

        public int GetDefensePlayerInformation(int defenceLine, int defenceMan)
        {
            int playerInfoIndex;
            // Only 0 selects the left defenceman; any other value, including 2 or -1, falls
            // through to the right one.
            if (defenceMan == 0)
            {
                playerInfoIndex = defenceLines[defenceLine].leftDefence;
            }
            else
            {
                playerInfoIndex = defenceLines[defenceLine].rightDefence;
            }
            return playerInfoIndex;
        }

        public int GetForwardPlayerInformation(int forwardLine, int forwardMan)
        {
            // The left forward is the default, so any forwardMan other than 1 or 2 returns it.
            int playerInfoIndex = forwardLines[forwardLine].leftForward;
            if(forwardMan == 1)
                playerInfoIndex = forwardLines[forwardLine].center;
            else if (forwardMan == 2)
                playerInfoIndex = forwardLines[forwardLine].rightForward;
            return playerInfoIndex;
        }

        public string GetPlayerNumberAndName(int playerIndex)
        {
            // Joins the jersey number, a period, a space, the first name, a space and the last
            // name. Number 7 gives "7. " followed by both names.
            return (players[playerIndex].number + ". " + players[playerIndex].firstName + " " + players[playerIndex].lastName);
        }

    }
}

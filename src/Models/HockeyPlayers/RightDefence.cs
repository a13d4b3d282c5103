using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using HockeyAction.Models.Arenas;

namespace HockeyAction.Models.HockeyPlayers
{
    /// <summary>
    /// Keeps the right side of the ice, x = 100 on the home side and x = -100 otherwise, and shifts
    /// up and down the ice with the puck's zone.
    /// </summary>
    public class RightDefence: HockeyPlayer
    {
        #region Constructor
        //--------------------------------------------------------
        //
        // constructor
        //
        //--------------------------------------------------------
        public RightDefence(ContentManager content, short puckHolderId)
            : base(puckHolderId)

        {
            CreateHockeyPlayer(content);
            // Set after CreateHockeyPlayer so these role values are in place once the player is
            // built.
            defensiveZonePuckOffset = 100;
            middleZoneTargetZ = 240;
        }
        #endregion

        #region GetMovementAreaBox
        // This method gets the movement area for a section of the ice
        // The shorthanded bit will be for ice where all lines are on attack
        // each half of the ice has areas of movement and players stay in their movement area
        // determines their targetMovement towards a specific point in the area, this combined with
        // home area foward = up or backward = down will gives the direction they will move to the target
        //
        //  we give let the game break up the box into 4 sections, creating a value for opposite home
        // gives a total of 8 areas, we will still need to restrict where players go since they are in 4 lines
        // 4 back on defence
        // 2 middle zone
        // 2 attacking
        // this leaves 2 areas un-occupied
        public override BoundingBox GetMovementAreaBox(bool playOnHomeSide, HockeyArena hockeyArena, float puckPositionZ)
        {
            Vector3 pt = Vector3.Zero;

            if (playOnHomeSide) // right defence on away team wing, so on right of habs
            {
                // this player should stay in the position x = 100 as he is on the out side of the team
                pt.X = 100;

                // Zone checks run defensive first, then offensive, and anything left over counts
                // as the neutral zone.
                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
                    pt.Z = 500;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
                    pt.Z = -220;
                else    // in neutral zone
                    pt.Z = 240;
            }
            else if (!playOnHomeSide)
            {
                // same as above but different side of the ice / but opisition direction of traval
                pt.X = -100;

                // Away-side Z values are the home values with the sign flipped, e.g. 500 becomes
                // -500.
                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ)) // remember !playOnHomeSide
                    pt.Z = -500;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ)) // remember !playOnHomeSide
                    pt.Z = 220;
                else    // in neutral zone
                    pt.Z = -240;
            }


            // make the box of certain length and width and height for this player
            Vector3 min = new Vector3(pt.X - 100, 0, pt.Z - 50);
            // The box is 200 wide in X, 20 high and 100 deep in Z around pt. Example: pt = (100,
            // 0, 500) gives min (0, 0, 450) and max (200, 20, 550).
            Vector3 max = new Vector3(pt.X + 100, 20, pt.Z + 50);// players are 18 tall
            BoundingBox box = new BoundingBox(min, max);

            return box;
        }
        #endregion
    }
}

using Microsoft.Xna.Framework;

namespace HockeyAction.Models.HockeyPlayers
{
    /// <summary>
    /// A sub class for the HockeyPlayer class, it setup up the specifik changes for the left forward.
    /// </summary>
    public class LeftForward : HockeyPlayer
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="content">ContentManager</param>
        /// <param name="puckHolderId">The id that holds the string for comparison</param>
        public LeftForward(Microsoft.Xna.Framework.Content.ContentManager content, short puckHolderId) :
            base(puckHolderId)
        {
            // The model must be created before the zone values below are used by the base player
            // logic.
            CreateHockeyPlayer(content);

            // Set the correct puck offset ( where the puck should be placed when the forward is getting it in the defensive zone ).
            defensiveZonePuckOffset = -250;

            // Set the target to -160 in middle zone, this is so that the left forward picks up the puck where its placed on the field.
            middleZoneTargetZ = -160;
        }

        #endregion

        #region Set movement area

        /// <summary>
        /// This method set the players offensive, defensive and middle zone areas. The players movement is limited to only these specific
        /// areas on the rink depending on where the puck is.
        /// </summary>
        /// <param name="playOnHomeSide">The side the player trying to get into the bounding box is on. Important!</param>
        /// <param name="hockeyArena">Arena, we need to see where the zones are</param>
        /// <param name="puckPositionZ">The puck Z axis (position), to see where the puck is on the rink</param>
        public override BoundingBox GetMovementAreaBox(bool playOnHomeSide, HockeyAction.Models.Arenas.HockeyArena hockeyArena, float puckPositionZ)
        {
            // Y stays 0, so the box always sits on the ice.
            Vector3 normalPoint = Vector3.Zero;

            #region Home side

            // The home side plays on the left at X = -200. The Z target depends on which zone
            // holds the puck.
            if (playOnHomeSide)
            {
                normalPoint.X = -200;

                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
                    normalPoint.Z = 230;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
                    normalPoint.Z = -600;
                else
                    normalPoint.Z = -160;
            }
            else if (!playOnHomeSide)
            {
                // The away side is a mirror image: X and Z take the opposite signs of the home
                // side.
                normalPoint.X = 200;

                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
                    normalPoint.Z = -230;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
                    normalPoint.Z = 600;
                else
                    normalPoint.Z = 160;
            }

            // The box is 200 wide, 20 high and 100 deep around the point. For example, home
            // defensive gives X -300..-100 and Z 180..280.
            Vector3 minimum = new Vector3(normalPoint.X - 100.0f, 0.0f, normalPoint.Z - 50.0f);

            Vector3 maximum = new Vector3(normalPoint.X + 100.0f, 20.0f, normalPoint.Z + 50.0f);

            BoundingBox movementAreaBox = new BoundingBox(minimum, maximum);

            return movementAreaBox;

            #endregion
        }


        #endregion
    }
}

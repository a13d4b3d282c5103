/*
 * Provides the left defender's tuning values and the box it should stay inside. The constructor
 * loads the player through the base class and sets two base-class fields. GetMovementAreaBox asks
 * the arena which zone the puck's Z coordinate lies in and centres a 200 by 20 by 100 box on a
 * fixed point for that zone. The away-side centres are the home-side centres negated on both X and
 * Z.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using HockeyAction.Models;
using HockeyAction.Models.Arenas;

namespace HockeyAction.Models.HockeyPlayers
{
    /// <summary>
    /// This class provides some essential values and methods for creating and managing an instance of the LeftDefence HockeyPlayer.
    /// </summary>
    public class LeftDefence : HockeyPlayer
    {
        #region Constructors

        public LeftDefence(ContentManager content, short puckHolderId)
            : base(puckHolderId)
        {
            CreateHockeyPlayer(content);

            // The middle-zone target of 240 equals the Z centre used below when playing on the
            // home side with the puck in the middle zone.
            defensiveZonePuckOffset = 100;
            middleZoneTargetZ = 240;
        }

        #endregion

        #region Methods

        public override BoundingBox GetMovementAreaBox(bool playOnHomeSide, HockeyArena hockeyArena, float puckPositionZ)
        {
            Vector3 movementVector = Vector3.Zero;

            if (playOnHomeSide)
            {
                movementVector.X = -100;

                // The defensive zone is checked before the offensive zone, and any puck position
                // matching neither counts as middle zone; for example, home side with the puck in
                // the offensive zone gives the centre (-100, -220).
                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
                    movementVector.Z = 500;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
                    movementVector.Z = -220;
                else
                    movementVector.Z = 240;
            }
            else if (!playOnHomeSide)
            {
                movementVector.X = 100;

                if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
                    movementVector.Z = -500;
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
                    movementVector.Z = 220;
                else
                    movementVector.Z = -240;
            }

            // The box spans 100 either side in X, 50 either side in Z and 0 to 20 in Y; for
            // example, home side in the defensive zone gives min (-200, 0, 450) and max (0, 20,
            // 550).
            Vector3 min = new Vector3(movementVector.X - 100, 0, movementVector.Z - 50);
            Vector3 max = new Vector3(movementVector.X + 100, 20, movementVector.Z + 50);

            BoundingBox movementAreaBox = new BoundingBox(min, max);
            return movementAreaBox;
        }

        #endregion
    }
}

/*
 * Defines the sixth skater. It builds the standard player, overrides two base tuning values, and
 * confines movement to a 200 by 100 unit box. The box centre is chosen by the zone the puck is in,
 * with its Z mirrored between home and away sides.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using HockeyAction.Models.Arenas;

namespace HockeyAction.Models.HockeyPlayers
{

	public class SixthPlayer : HockeyPlayer
	{

		public SixthPlayer(ContentManager content, Int16 puckHolderId)
			: base(puckHolderId)
		{
			CreateHockeyPlayer(content);

			// Set after CreateHockeyPlayer, replacing the base class values for this player.
			defensiveZonePuckOffset = -200;
			middleZoneTargetZ = -100;
		}


		public override BoundingBox GetMovementAreaBox(bool playOnHomeSide, HockeyArena hockeyArena,
											  float puckPositionZ)
		{
			Vector3 centerMovementArea = Vector3.Zero;

			if (playOnHomeSide)
			{
				centerMovementArea.X = 0;
				// Home example: a puck in the defensive zone centres the box at Z 500, allowing Z
				// from 450 to 550 and X from -100 to 100.
				if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
					centerMovementArea.Z = 500;
				else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
					centerMovementArea.Z = -220;
				else
					centerMovementArea.Z = 240;
			}
			else if (!playOnHomeSide)
			{
				centerMovementArea.X = 0;
				if (hockeyArena.InDefensiveZone(playOnHomeSide, puckPositionZ))
					centerMovementArea.Z = -500;
				else if (hockeyArena.InOffensiveZone(playOnHomeSide, puckPositionZ))
					centerMovementArea.Z = 220;
				else
					centerMovementArea.Z = -240;
			}

			// The box is 20 units tall from the ice, 100 units to each side in X and 50 units in
			// each direction in Z.
			Vector3 min = new Vector3(centerMovementArea.X - 100, 0, centerMovementArea.Z - 50);
			Vector3 max = new Vector3(centerMovementArea.X + 100, 20, centerMovementArea.Z + 50);
			BoundingBox restrictingArea = new BoundingBox(min, max);

			return restrictingArea;
		}


	}

}

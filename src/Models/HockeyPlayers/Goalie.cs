/*
 * Drives a computer-controlled goalie. ArtificialMovement picks a target point that follows the
 * puck's X within a narrow band and shifts Z slightly with the puck in front of the net.
 * ArtificialDirection then skates or glides currentPosition toward that point while turning to
 * face the puck. ArtificialAction occasionally passes while the goalie holds the puck. Update
 * reads the position, direction and animationState those methods leave behind and builds the world
 * matrix, bone transforms and the body, stick and save boxes from them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using HockeyAction.Models.Arenas;
using HockeyAction.Models.HockeyPucks;

namespace HockeyAction.Models.HockeyPlayers
{
	public class Goalie : HockeyPlayer
	{

		#region Fields


		/// <summary>
		/// Point 5 units to the goalie's left and 28.9 units up, recomputed in every Update;
		/// goalieSaveBox is centred on it.
		/// </summary>
		public Vector3 leftOrientedPosition;

		/// <summary>
		/// Axis-aligned box, 40 by 20 by 24 units, around leftOrientedPosition; it does not rotate
		/// when the goalie turns.
		/// </summary>
		public BoundingBox goalieSaveBox;

		public Int32 puckBlockTimeCounter = 0;

		/// <summary>
		/// Lower and upper X limits for the goalie's target position, set to -20 and 20 in the
		/// constructor.
		/// </summary>
		public Int32[] goalieRestrictionsX = new Int32[2];

		#endregion


		public Goalie(ContentManager content, Int16 puckHolderId)
			: base(puckHolderId)
		{
			// Loads and sets the hockey player model.
			model = content.Load<Model>("Models/HockeyPlayers/GoalieIdle");

			// Look up our custom skinning information.
			skinningData = model.Tag as SkinnedModelLibrary.SkinningData;

			// Sized to the bind pose so there is one matrix per skeleton bone for the animation
			// player to fill.
			boneTransforms = new Matrix[skinningData.BindPose.Count];

			// Indexed by animationState: 0 to 2 map to Idle, 3 and 4 to Skate, 13 to Falling and
			// 14 to SitsDown.
			animations = new String[] { "Idle", "Idle", "Idle", "Skate", "Skate", "Skate", "Idle",
										"Idle", "Idle", "Idle", "Idle", "Idle", "Idle", "Falling", "SitsDown" };

			animationPlayer = new SkinnedModelLibrary.AnimationPlayer(skinningData);

			PlayAnimation(0, true);

			goalieRestrictionsX[0] = -20;
			goalieRestrictionsX[1] = 20;


			RADIUS = 20.4F;
		}

		public override Vector3 ArtificialMovement(bool playOnHomeSide, HockeyArena hockeyArena, HockeyPuck hockeyPuck, Boolean isPuckHolderOnTheSameTeam, Boolean closestPlayer, bool faceOffBreak)
		{
			Vector3 targetPosition = startPosition;
			Boolean isCurrentPuckHolder = Equals(hockeyPuck.GetTheCurrentPuckHolder());

			// A goalie holding the puck keeps startPosition as its target and so stays home.
			if (!isCurrentPuckHolder)
			{
				// Calculates the X coordinate of the target position.
				targetPosition.X = hockeyPuck.position.X;
				if (targetPosition.X < goalieRestrictionsX[0]) targetPosition.X = goalieRestrictionsX[0];
				if (targetPosition.X > goalieRestrictionsX[1]) targetPosition.X = goalieRestrictionsX[1];
				// At a face-off break X is forced to 0 and Z to ±640, the same spots
				// IsGoalieInsideAreaBox measures from.
				if (faceOffBreak) targetPosition.X = 0;

				// Calculates the Z coordinate of the target position.
				if (playOnHomeSide)
				{
					// Moves the target 80 units for every 600 units of puck Z, around 600: a puck
					// at Z 0 gives 600, at 600 gives 680 and at -600 gives 520, before clamping.
					targetPosition.Z = ((hockeyPuck.position.Z / 600f) * 80) + 600;
					if (targetPosition.Z < movementRestrictionsZ[0]) targetPosition.Z = movementRestrictionsZ[0];
					if (targetPosition.Z > movementRestrictionsZ[1]) targetPosition.Z = movementRestrictionsZ[1];
					if (faceOffBreak) targetPosition.Z = 640;
				}
				else if (!playOnHomeSide)
				{
					targetPosition.Z = ((hockeyPuck.position.Z / 600f) * 80) - 600;
					// On this side the comparisons are reversed, so movementRestrictionsZ[0] acts
					// as the upper bound and [1] as the lower bound.
					if (targetPosition.Z > movementRestrictionsZ[0]) targetPosition.Z = movementRestrictionsZ[0];
					if (targetPosition.Z < movementRestrictionsZ[1]) targetPosition.Z = movementRestrictionsZ[1];
					if (faceOffBreak) targetPosition.Z = -640;
				}
			}

			return targetPosition;
		}

		public override Vector3 ArtificialDirection(Vector3 targetPosition, HockeyPuck hockeyPuck, bool playOnHomeSide)
		{
			Vector3 targetDirection = Vector3.Subtract(targetPosition, currentPosition);
			Boolean isCurrentPuckHolder = Equals(hockeyPuck.GetTheCurrentPuckHolder());

			// Within 60 units the goalie counts as arrived and takes the gliding branch below
			// instead of skating.
			if (targetDirection.Length() < 60)
				targetDirection = Vector3.Zero;

			if (targetDirection != Vector3.Zero)
				targetDirection.Normalize();

			speed = 4;

			if (targetDirection != Vector3.Zero)
			{
				Single distance = Vector3.Distance(currentDirection, targetDirection);
				// Turns the facing by about 0.03 units per call. A gap of 0.3 gives a lerp of 0.1.
				// Any gap of 0.03 or less, including 0, where the division is infinite, clamps to
				// 1 and snaps.
				Single lerpValue = MathHelper.Clamp(0.03f / distance, 0, 1);

				targetDirection.Z = MathHelper.Lerp(currentDirection.Z, targetDirection.Z, lerpValue);
				targetDirection.X = MathHelper.Lerp(currentDirection.X, targetDirection.X, lerpValue);

				// Speeds up by 0.05 per call, capped at speed 4, so full speed is reached after 80
				// calls.
				accumulatedSpeed += 0.05f;
				if (accumulatedSpeed > speed)
					accumulatedSpeed = speed;

				currentPosition += targetDirection * accumulatedSpeed;

				if (isCurrentPuckHolder)
					animationState = 4;
				else
					animationState = 3;
			}
			else
			{
				// Calculates the target direction
				Vector3 puckAngleDirection = Vector3.Subtract(hockeyPuck.position, currentPosition);

				// Drops the part of the puck direction that points behind the goalie's starting
				// facing, so the goalie never turns to face its own net.
				if (startDirection.Z < 0)
				{
					if (puckAngleDirection.Z > 0) puckAngleDirection.Z = puckAngleDirection.Z * 0;
				}
				else
				{
					if (puckAngleDirection.Z < 0) puckAngleDirection.Z = puckAngleDirection.Z * 0;
				}

				if (isCurrentPuckHolder) puckAngleDirection = startDirection;

				if (puckAngleDirection != Vector3.Zero) puckAngleDirection.Normalize();
				else puckAngleDirection = startDirection;

				Single distance = Vector3.Distance(currentDirection, puckAngleDirection);
				Single lerpValue = MathHelper.Clamp(0.03f / distance, 0, 1);

				targetDirection.Z = MathHelper.Lerp(currentDirection.Z, puckAngleDirection.Z, lerpValue);
				targetDirection.X = MathHelper.Lerp(currentDirection.X, puckAngleDirection.X, lerpValue);

				// Gliding resets the skating speed, so the next skate starts again from 0.
				accumulatedSpeed = 0;

				distance = Vector3.Distance(currentPosition, targetPosition);
				// The skill-based speed divided by the distance makes each call move about that
				// many units toward the target, and it snaps once the target is closer than that.
				lerpValue = MathHelper.Clamp(Program.goalieSpeeds[(int)Program.currentSkill] / distance, 0, 1);
				currentPosition.Z = MathHelper.Lerp(currentPosition.Z, targetPosition.Z, lerpValue);
				currentPosition.X = MathHelper.Lerp(currentPosition.X, targetPosition.X, lerpValue);

				if (isCurrentPuckHolder)
					animationState = 2;
				else
					animationState = 0;
			}
	

			return targetDirection;
		}

		public override void ArtificialAction(bool playOnHomeSide, HockeyArena hockeyArena, HockeyPuck hockeyPuck, 
											  Vector3 teamMatePosition, Boolean isPuckHolderOnTheSameTeam)
		{
			if (Equals(hockeyPuck.GetTheCurrentPuckHolder()))
			{
				// A new random number is drawn on every call, but it is only tested when the delay
				// counter has run out.
				Double actionPossibilty = rndGenerator.NextDouble();

				if (actionDelayCounter <= 0)
				{
					// The counter is reset whether or not a pass happens, so a pass is tried about
					// once every 61 calls, with a 20% chance each time.
					actionDelayCounter = 60;

					if (actionPossibilty > 0.8)
					{
						// Calculates the target direction.
						Vector3 targetDirection = Vector3.Subtract(teamMatePosition, currentPosition);

						if (playOnHomeSide)
						{
							// Flips the Z of the pass toward the negative-Z end on the home side,
							// and toward the positive end otherwise, so the pass never goes toward
							// the goalie's own end.
							if (targetDirection.Z > 0) targetDirection.Z = targetDirection.Z * -1;
						}
						else
						{
							if (targetDirection.Z < 0) targetDirection.Z = targetDirection.Z * -1;
						}

						if (targetDirection != Vector3.Zero)
							targetDirection.Normalize();

						shootingDirection = targetDirection;

						isShootingPassing = 1;
					}
				}
				else
				{
					actionDelayCounter--;
				}
			}
		}

		public override void Update(GameTime gameTime)
		{
			// States 0 to 5 loop; the later ones, such as Falling and SitsDown, play once.
			if (animationState < 6)
				PlayAnimation(animationState, true);
			else
				PlayAnimation(animationState, false);

			hockeyPlayerWorld = defaultRotation * Matrix.Transform(Matrix.Identity, rotation) *
											   Matrix.CreateScale(SCALE) * Matrix.CreateTranslation(currentPosition);

			// Updates the array of matrices used for rendering the figure.
			animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
			animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);
			animationPlayer.UpdateWorldTransforms(hockeyPlayerWorld, boneTransforms);
			animationPlayer.UpdateSkinTransforms();

			// Puck carry point 20 units ahead along the facing, flattened onto the ice.
			puckPosition = currentPosition + Vector3.Normalize(currentDirection) * 20;
			puckPosition.Y = 0;

			// Sets up the bounding boxes.
			Vector3 min = new Vector3(currentPosition.X - 19, currentPosition.Y, currentPosition.Z - 12);
			Vector3 max = new Vector3(currentPosition.X + 19, currentPosition.Y + 50, currentPosition.Z + 12);
			playerBoundingBox = new BoundingBox(min, max);

			min = new Vector3(puckPosition.X - 25, puckPosition.Y, puckPosition.Z - 25);
			max = new Vector3(puckPosition.X + 25, puckPosition.Y + 6, puckPosition.Z + 25);
			stickBoundingBox = new BoundingBox(min, max);

			

			// Calculates the left oriented position and the save box.
			Vector3 sideDirection = Vector3.Cross(currentDirection, Vector3.Up) * -1;
			sideDirection.Normalize();

			leftOrientedPosition = currentPosition + sideDirection * 5;
			leftOrientedPosition.Y += 28.9F;

			min = new Vector3(leftOrientedPosition.X - 20, leftOrientedPosition.Y - 10, leftOrientedPosition.Z - 12);
			max = new Vector3(leftOrientedPosition.X + 20, leftOrientedPosition.Y + 10, leftOrientedPosition.Z + 12);
			goalieSaveBox = new BoundingBox(min, max);
		}

		public override Boolean IsGoalieInsideAreaBox(bool playOnHomeSide)
		{
			Single faceOffSpotDistance = 0;

			if (playOnHomeSide)
				faceOffSpotDistance = Vector3.Distance(currentPosition, new Vector3(0, 0, 640));
			else if (!playOnHomeSide)
				faceOffSpotDistance = Vector3.Distance(currentPosition, new Vector3(0, 0, -640));

			// True when the goalie is less than 100 units from its end's face-off spot at
			// (0,0,±640).
			return faceOffSpotDistance < 100;
		}

	}

}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using HockeyAction.HockeyTeamManagement;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.Models.Arenas;
using HockeyAction.Controllers;

namespace HockeyAction.PlayerProfiles
{
    public class ComputerPlayerProfile : PlayerProfile
    {
        #region Fields

        private int faceOffDelayTime = 40;
        private int faceOffClock = 0;

        #endregion

        #region Constructor

        public ComputerPlayerProfile(byte playerId, string playerName, bool isHomeTeam,
            HockeyTeam hockeyTeam, bool homeJersey, ContentManager content)
            : base(playerId, playerName, isHomeTeam,
            hockeyTeam, homeJersey, content)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called once per update. New random targets are picked only when the counter is zero or
        /// below, and the counter is then reset to 300, so targets change every 301 calls.
        /// </summary>
        public void HandlePlayerInput(HockeyArena hockeyArena, HockeyPuck hockeyPuck, bool faceOffBreak)
        {
            // After a delay the computer player will try select a new random position
            if (!(newRandomPositionDelayCounter > 0))
            {
                SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);

                // Set a delay for when the computer player shold try to choose a new random position
                newRandomPositionDelayCounter = NEW_RANDOM_POSITION_DELAY;
            }
            else
            {
                newRandomPositionDelayCounter--;
            }

            bool currentPuckHolderOnTheSameTeam = IsCurrentPuckHolderOnTheSameTeam();
            // Computed once per call and shared by every player in the loop below.
            int closestPlayer = GetPlayerClosestToThePuck();

            for (int i = 0; i < hockeyPlayers.Length; i++)
            {
                Vector3 currentComputerTargetPosition =
                    GetPositionForClosestTeamMate(i);

                bool playerClosestToThePuck = false;

                // Only the one player whose index matches is flagged as closest to the puck.
                if (closestPlayer == i)
                    playerClosestToThePuck = true;

                hockeyPlayers[i].ArtificalPlayerInput(playOnHomeSide,
                    hockeyArena, hockeyPuck, currentComputerTargetPosition,
                    currentPuckHolderOnTheSameTeam, playerClosestToThePuck, faceOffBreak);
            }
        }

        /// <summary>
        /// A decision is rolled only when faceOffClock is zero or below. The clock then resets to
        /// faceOffDelayTime, so with 40 a roll happens every 41 calls, the first on the first call.
        /// </summary>
        public void HandleFaceOffInput()
        {
            faceOffDirection = new Vector3(1.0f, 0.0f, -1.0f);

            // Set player animation to ready while waiting for the face off to occur
            for (int i = 0; i < hockeyPlayers.Length; i++)
            {
                hockeyPlayers[i].animationState = 1;
            }

            // The direction is always (1, 0, -1), so this always runs and gives about (0.707, 0,
            // -0.707).
            if (faceOffDirection != Vector3.Zero)
                faceOffDirection.Normalize();

            // Before attempting a face off if this is the first time in the face off
            // set a delay
            if (faceOffClock > 0)
            {
                faceOffClock--;
            }
            else 
            {
                // This random generator decides if the computer attempt a face off
                // or if the computer pulls the back for the face off
                double attemptRoll = rndGenerator.NextDouble();

                // NextDouble is in [0, 1), so an attempt is chosen about 20% of the time.
                if(attemptRoll > 0.8)
                {
                    // hockeyPlayers needs at least five entries because index 4 is set below.
                    faceOffAttempt = true;

                    // Set animationState to a attempting face off animation
                    // If this animation is set, the real face off animation will then
                    // take place after a delay
                    hockeyPlayers[(int)Positions.Center].animationState = 6;
                }
                else
                {
                    faceOffAttempt = false;
                }

                faceOffClock = faceOffDelayTime;
            }
        }

        #endregion
    }
}

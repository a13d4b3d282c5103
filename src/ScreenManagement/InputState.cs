using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace HockeyAction.ScreenManagement
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices.
    /// </summary>
    public class InputState
    {
        public readonly KeyboardState[] currentKeyboardStates;
        public readonly KeyboardState[] previousKeyboardStates;

        public readonly GamePadState[] currentGamePadStates;
        public readonly GamePadState[] previousGamePadStates;

        public readonly bool[] gamePadWasConnected;

        /// <summary>
        /// One slot per PlayerIndex, One to Four; the casts in Update depend on index i matching
        /// that order.
        /// </summary>
        public readonly int MAX_INPUTS = 4;

        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            currentKeyboardStates = new KeyboardState[MAX_INPUTS];
            previousKeyboardStates = new KeyboardState[MAX_INPUTS];

            currentGamePadStates = new GamePadState[MAX_INPUTS];
            previousGamePadStates = new GamePadState[MAX_INPUTS];

            gamePadWasConnected = new bool[MAX_INPUTS];
        }


        /// <summary>
        /// Reads the latest state of the keyboard and gamepads.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MAX_INPUTS; i++)
            {
                // Previous state is copied before reading new state, so comparing current and
                // previous shows presses that began this frame.
                previousKeyboardStates[i] = currentKeyboardStates[i];
                previousGamePadStates[i] = currentGamePadStates[i];

                currentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (currentGamePadStates[i].IsConnected)
                {
                    // Never reset to false, so after the first connection a disconnected pad can
                    // be told apart from one never plugged in.
                    gamePadWasConnected[i] = true;
                }
            }
        }
    }
}

/*
 * Builds one of the two hockey goals, placed at either end of the rink along Z, and draws its
 * model. The constructor uses homeGoal to choose the end, then sets the world matrix and derives
 * three axis-aligned boxes from the position and SCALE. The boxes are public fields and are not
 * changed again here. Draw only renders the model with the stored world matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HockeyAction.Models.Arenas
{
    public class HockeyGoal
    {
        #region Constants

        /// <summary>
        /// Scales both the drawn model and every box extent, so changing it resizes the goal and
        /// its boxes together; for example, 4.5 * 9 gives a frame half-width of 40.5.
        /// </summary>
        public const float SCALE = 9.0f;

        #endregion

        #region Variables

        public Vector3 position;

        Matrix world = new Matrix();

        Model model;

        public BoundingBox goalBox = new BoundingBox();

        public BoundingBox frameBox = new BoundingBox();

        public BoundingBox shotOnGoalBox = new BoundingBox();

        #endregion

        #region Initialization methods
        
        public HockeyGoal(ContentManager content, bool homeGoal)
        {
            model = content.Load<Model>("Models/HockeyGoals/HockeyGoal");

            position = Vector3.Zero;

            Vector3 min;
            Vector3 max;

            #region Goal movement area creation, bounding box for the goal

            // The two branches mirror each other across Z = 0: the position Z is +710 or -710, the
            // up vector flips sign, and the goal box's Z offsets swap.
            if (homeGoal)
            {
                position = new Vector3(0.0f, 0.0f, 710.0f);

                // The scale is applied before the world transform, so the model is enlarged around
                // its own origin and then placed.
                world = Matrix.CreateScale(SCALE) * Matrix.CreateWorld(position, new Vector3(0.0f, -1.0f, 0.0f), new Vector3(0.0f, 0.0f, 1.0f));

                // Create the bounding box for the goal frame.
                min = new Vector3(position.X - (4.5f * SCALE), 0.0f, position.Z - (2.21f * SCALE));

                // For the home goal this gives a frame box from (-40.5, 0, 690.11) to (40.5,
                // 43.29, 729.89).
                max = new Vector3(position.X + (4.5f * SCALE), position.Y + (4.81f * SCALE), position.Z + (2.21f * SCALE));

                frameBox = new BoundingBox(min, max);

                // Create the bounding box for the rectangle the puck can hit to be able to score.
                min = new Vector3(position.X - (3.6f * SCALE), 0.0f, position.Z - (2.21f * SCALE));

                // The scoring box is narrower and lower than the frame, with a half-width of 32.4
                // and a height of 34.632, and is off-centre in Z: it runs from 690.11 to 725.912.
                max = new Vector3(position.X + (3.6f * SCALE), position.Y + (3.848f * SCALE), position.Z + (1.768f * SCALE));

                goalBox = new BoundingBox(min, max);

                // Create the bounding box for when a shot is on the goal
                min = new Vector3(position.X - 100.0f, position.Y * SCALE, position.Z - 100.0f);

                // This box is 200 by 200 around the goal but only 21.888 high; its min Y is
                // position.Y * SCALE, which is 0 here.
                max = new Vector3(position.X + 100.0f, position.Y + (2.432f * SCALE), position.Z + 100.0f);

                shotOnGoalBox = new BoundingBox(min, max);
            }
            else
            {
                position = new Vector3(0.0f, 0.0f, -710.0f);

                world = Matrix.CreateScale(SCALE) * Matrix.CreateWorld(position, new Vector3(0.0f, -1.0f, 0.0f), new Vector3(0.0f, 0.0f, -1.0f));

                // Create the bounding box for the goal frame.
                min = new Vector3(position.X - (4.5f * SCALE), 0.0f, position.Z - (2.21f * SCALE));

                max = new Vector3(position.X + (4.5f * SCALE), position.Y + (4.81f * SCALE), position.Z + (2.21f * SCALE));

                frameBox = new BoundingBox(min, max);

                // For the away goal the Z range runs from -725.912 to -690.11, the mirror of the
                // home box.
                min = new Vector3(position.X - (3.6f * SCALE), 0.0f, position.Z - (1.768f * SCALE));

                max = new Vector3(position.X + (3.6f * SCALE), position.Y + (3.848f * SCALE), position.Z + (2.21f * SCALE));

                goalBox = new BoundingBox(min, max);

                // Create the bounding box for when a shot is on the goal
                min = new Vector3(position.X - 100.0f, position.Y * SCALE, position.Z - 100.0f);

                max = new Vector3(position.X + 100.0f, position.Y + (2.432f * SCALE), position.Z + 100.0f);

                shotOnGoalBox = new BoundingBox(min, max);
            }

            #endregion
        }


        #endregion

        #region Draw methods

        /// <summary>
        /// Draws the goal.
        /// </summary>
        public void Draw(GraphicsDevice graphicsDevice, Matrix view, Matrix projection)
        {
            Program.graphicsDevice.BlendState = BlendState.NonPremultiplied;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so the model must use only that
                // effect type.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.EnableDefaultLighting();
                    effect.SpecularColor = new Vector3(0.5f);
                    effect.SpecularPower = 16.0f;
                }

                mesh.Draw();
            }
        }

        #endregion
    }
}

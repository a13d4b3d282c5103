/*
 * Draws a stadium crowd as many copies of one person model, each wearing one of eight cloth
 * textures loaded up front. Draw walks three blocks of seats by nudging a single position vector:
 * along a row, back a row (higher and further out), then on to the next batch. Each copy is drawn
 * only if its position lies inside the camera frustum. The texture index keeps cycling across all
 * three blocks, including over copies that are skipped.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace HockeyAction.Models.Crowds
{
    public class Crowd
    {
        /// <summary>
        /// Uniform scale applied to every person before rotation and translation.
        /// </summary>
        const float SCALE = 3.4f;

        protected Model model = null;
        /// <summary>
        /// The length of this array (8) sets how often the clothing pattern repeats across the
        /// seats.
        /// </summary>
        protected Texture2D[] crowdClothes;
        /// <summary>
        /// Not reset between the three blocks in Draw, so the clothing cycle continues from one
        /// block into the next.
        /// </summary>
        protected int currentTextureNumber = 0;

        /// <summary>
        /// Applied first to every person and then combined with a per-block Y rotation in Draw.
        /// </summary>
        protected Matrix defaultRotation = Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * Matrix.CreateRotationY(MathHelper.ToRadians(180));

        public Crowd(ContentManager content)
        {
            model = content.Load<Model>("Models/Crowds/PersonInCrowd");

            // Textures are loaded as clothTexture0 through clothTexture7, and the array index
            // matches the number in the asset name.
            crowdClothes = new Texture2D[8];
            for (int i = 0; i < crowdClothes.Length; i++)
            {
                crowdClothes[i] = content.Load<Texture2D>("Models/Crowds/clothTexture" + i.ToString());
            }
        }

        /// <summary>
        /// Lays out 105 + 60 + 105 = 270 seat positions in three blocks, each built as batches × 3
        /// rows × 5 people, and draws the visible ones.
        /// </summary>
        public void Draw(Matrix view, Matrix projection)
        {
            //make the initial vector for the initial poisition
            Vector3 currentPosition = new Vector3(-580, 49, 920);

            // The first block adds a -90° Y turn; the other blocks use -180° and +90°.
            Matrix batchRotation = defaultRotation * Matrix.CreateRotationY(MathHelper.ToRadians(-90));
            Matrix world = Matrix.Identity;

            // Built once from view*projection and shared by all three blocks for culling.
            BoundingFrustum frustum = new BoundingFrustum(view * projection);
            // Set before drawing so the models draw opaque, depth-tested and
            // counterclockwise-culled, whatever state earlier drawing left.
            Program.graphicsDevice.BlendState = BlendState.Opaque;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            int j, k, l;

            // Reset each frame so a given seat always gets the same texture.
            currentTextureNumber = 0;
            //loop through our batches of people
            for (j = 0; j < 7; j++)
            {
                for (k = 0; k < 3; k++)
                {
                    for (l = 0; l < 5; l++)
                    {
                        //check current position to our frustum
                        if (frustum.Contains(currentPosition) == ContainmentType.Contains)
                        {
                             //update current world position
                            world = Matrix.CreateScale(SCALE) * 
                                batchRotation *
                                Matrix.CreateTranslation(currentPosition);

                            //draw a single person
                            DrawPerson(world, view, projection, crowdClothes[currentTextureNumber]);
                        }

                        //update to next current position
                        currentPosition.Z -= 40;
                        // Advanced even for culled people, so clothing stays tied to the seat
                        // rather than to what the camera sees.
                        currentTextureNumber++;
                        if (currentTextureNumber >= crowdClothes.Length)
                            currentTextureNumber = 0;
                    }
                    // Five steps of -40 moved Z by -200, so this returns to the row's start. X and
                    // Y then move the next row back and up, e.g. (-580,49,920) becomes
                    // (-626,98,920).
                    currentPosition.Z += 200;
                    currentPosition.X -= 46;
                    currentPosition.Y += 49;
                }
                // After three rows Z is back at the batch start, so -280 leaves a 280-unit gap
                // (5×40 people plus 80) before the next batch. X and Y drop back to the front row.
                currentPosition.Z -= 280;
                currentPosition.X = -580;
                currentPosition.Y = 49;
            }


            //do the other side
            currentPosition = new Vector3(-500, 49, -1010);
            // This block runs along X instead of Z, with rows stepping 64 in -Z.
            batchRotation = defaultRotation * Matrix.CreateRotationY(MathHelper.ToRadians(-180));
            //loop through our batches of people
            for (j = 0; j < 4; j++)
            {
                for (k = 0; k < 3; k++)
                {
                    for (l = 0; l < 5; l++)
                    {
                        //check current position to our frustum
                        if (frustum.Contains(currentPosition) == ContainmentType.Contains)
                        {
                            //update current world position
                            world = Matrix.CreateScale(SCALE) *
                                batchRotation *
                                Matrix.CreateTranslation(currentPosition);

                            //draw a single person
                            DrawPerson(world, view, projection, crowdClothes[currentTextureNumber]);
                        }

                        //update to next current position
                        currentPosition.X += 40;
                        currentTextureNumber++;
                        if (currentTextureNumber >= crowdClothes.Length)
                            currentTextureNumber = 0;
                    }
                    // Undoes the five +40 X steps, then moves the next row 64 back in Z and 49 up.
                    currentPosition.X -= 200;
                    currentPosition.Z -= 64;
                    currentPosition.Y += 49;
                }
                // Starts the next batch 280 further along X at the front row. Only 4 batches are
                // drawn here.
                currentPosition.X += 280;
                currentPosition.Z = -1010;
                currentPosition.Y = 49;
            }

            //do the other side
            currentPosition = new Vector3(580, 49, 920);
            // Mirrors the first block at X = 580, with rows stepping +46 in X instead of -46.
            batchRotation = defaultRotation * Matrix.CreateRotationY(MathHelper.ToRadians(90));
            //loop through our batches of people
            for (j = 0; j < 7; j++)
            {
                for (k = 0; k < 3; k++)
                {
                    for (l = 0; l < 5; l++)
                    {
                        //check current position to our frustum
                        if (frustum.Contains(currentPosition) == ContainmentType.Contains)
                        {
                            //update current world position
                            world = Matrix.CreateScale(SCALE) *
                                batchRotation *
                                Matrix.CreateTranslation(currentPosition);

                            //draw a single person
                            DrawPerson(world, view, projection, crowdClothes[currentTextureNumber]);
                        }

                        //update to next current position
                        currentPosition.Z -= 40;
                        currentTextureNumber++;
                        if (currentTextureNumber >= crowdClothes.Length)
                            currentTextureNumber = 0;
                    }
                    // Same row step as the first block, except rows recede toward +X.
                    currentPosition.Z += 200;
                    currentPosition.X += 46;
                    currentPosition.Y += 49;
                }
                // Moves to the next batch along Z and returns to the front row at X = 580, Y = 49.
                currentPosition.Z -= 280;
                currentPosition.X = 580;
                currentPosition.Y = 49;
            }
        }

        /// <summary>
        /// Every call reuses the shared model's effects, so world, texture and matrices must be set
        /// on each effect before each mesh.Draw. Every effect must be a BasicEffect for the foreach
        /// cast to succeed.
        /// </summary>
        void DrawPerson(Matrix world, Matrix view, Matrix projection, Texture2D clothTexture)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = world;
                    effect.Texture = clothTexture;
                    effect.View = view;
                    effect.Projection = projection;
                    // Lighting and specular values are set again on every call, so any change made
                    // elsewhere is overwritten per person.
                    effect.EnableDefaultLighting();
                    effect.SpecularColor = new Vector3(0.5f);
                    effect.SpecularPower = 16;
                }
                mesh.Draw();
            }
        }
    }
}

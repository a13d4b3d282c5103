/*
 * Loads and draws a hockey rink made of three parts: the arena shell, reflective ice and
 * see-through plexiglass. It also answers geometry questions in a frame where x runs across the
 * ice and z along its length. The constructor loads every model, texture and effect through the
 * ContentManager, then fixes the world matrix, the rink bounds and four corner boxes. The draw
 * methods reuse that state each frame with the camera's view and projection. The zone tests
 * compare a z position with the blue lines. GetCornerBoundX and GetCornerBoundZ trace the rounded
 * corner boards as one polyline, read in either direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace HockeyAction.Models.Arenas {
	public class HockeyArena {
		// Scale factor for the arena models
		const float SCALE = 100f;

		// Tranformation
		Matrix world;

		// Zone lines
		public float HOME_SIDE_BLUE_LINE = 200f;
		/// <summary>
		/// Blue lines sit at z = 200 and z = -200. Every zone test below uses strict comparisons,
		/// so a position exactly on a blue line is in no zone.
		/// </summary>
		public float AWAY_SIDE_BLUE_LINE = -200f;
		public float HOME_SIDE_ICING_LINE = 710f;
		public float AWAY_SIDE_ICING_LINE = -710f;

		// Arena properties
		Model arena;
		Model ice;
		Model plexiglass;
		Texture2D iceTexture;
		Texture2D reflectionMapTexture;
		Texture2D normalMapTexture;
		Effect reflectionEffect;
		/// <summary>
		/// Set in the constructor: x spans -427 to 427 across the ice, y spans 0 to 150, and z
		/// spans -856 to 856 along the rink.
		/// </summary>
		public Vector3 minBounds;
		public Vector3 maxBounds;
		/// <summary>
		/// Filled in the constructor. Index i covers the quadrant that GetCornerBoundX/Z call
		/// corner i + 1.
		/// </summary>
		public BoundingBox[] corners = new BoundingBox[4];


		public HockeyArena(ContentManager content) {
			arena = content.Load<Model>("Models/Arenas/ArenaModel");
			ice = content.Load<Model>("Models/Arenas/IceModel");
			plexiglass = content.Load<Model>("Models/Arenas/PlexiglassModel");
			iceTexture = content.Load<Texture2D>("Models/Arenas/IceTextureRefraction");
			reflectionMapTexture = content.Load<Texture2D>("Models/Arenas/IceTextureReflection");
			normalMapTexture = content.Load<Texture2D>("Models/Arenas/IceNormalMap");
			reflectionEffect = content.Load<Effect>("Effects/ReflectionEffect");

			// Matrix order applies the scale of 100 first. The model is then oriented with forward
			// along -Y and up along +Z, at the origin.
			world = Matrix.CreateScale(SCALE) * Matrix.CreateWorld(Vector3.Zero, 
				new Vector3(0.0f, -1.0f, 0.0f), Vector3.UnitZ);

			minBounds = new Vector3(-427f, 0f, -856f);
			maxBounds = new Vector3(427f, 150f, 856f);

			// Each box runs from 30 units past the straight boards (x to ±457, z to ±886) in to x
			// = ±214 and z = ±612. Order is: negative x/positive z, negative x/negative z,
			// positive x/negative z, positive x/positive z.
			Vector3 minVec = new Vector3(-457f, 0f, 612f);
			Vector3 maxVec = new Vector3(-214f, 150f, 886f);
			corners[0] = new BoundingBox(minVec, maxVec);

			minVec = new Vector3(-457f, 0f, -886f);
			maxVec = new Vector3(-214f, 150f, -612f);
			corners[1] = new BoundingBox(minVec, maxVec);

			minVec = new Vector3(214f, 0f, -886f);
			maxVec = new Vector3(457f, 150f, -612f);
			corners[2] = new BoundingBox(minVec, maxVec);

			minVec = new Vector3(214f, 0f, 612f);
			maxVec = new Vector3(457f, 150f, 886f);
			corners[3] = new BoundingBox(minVec, maxVec);
		}

		/// <summary>
		/// For a home-side player the offensive zone is z &lt; -200. For an away-side player it is
		/// z &gt; 200.
		/// </summary>
		public bool InOffensiveZone(bool playsOnHomeSide, float zPosition) {
			bool inOffensiveZone = false;
			if (playsOnHomeSide) {
				inOffensiveZone = zPosition < AWAY_SIDE_BLUE_LINE;
			} else if (!playsOnHomeSide) {
				inOffensiveZone = zPosition > HOME_SIDE_BLUE_LINE;
			}
			return inOffensiveZone;
		}

		/// <summary>
		/// Both comparisons are strict, so z = 200 or z = -200 returns false here.
		/// </summary>
		public bool InMiddleZone(float zPosition) {
			bool inMiddleZone = false;
			if (zPosition > AWAY_SIDE_BLUE_LINE && zPosition < HOME_SIDE_BLUE_LINE)
				inMiddleZone = true;
			return inMiddleZone;
		}

		/// <summary>
		/// Mirror of InOffensiveZone. Home side is z &gt; 200 and away side is z &lt; -200, so for
		/// a given player the offensive and defensive zones never overlap.
		/// </summary>
		public bool InDefensiveZone(bool playsOnHomeSide, float zPosition) {
			bool inDefensiveZone = false;
			if (playsOnHomeSide) {
				inDefensiveZone = zPosition > HOME_SIDE_BLUE_LINE;
			} else if (!playsOnHomeSide) {
				inDefensiveZone = zPosition < AWAY_SIDE_BLUE_LINE;
			}
			return inDefensiveZone;
		}

		/// <summary>
		/// x bound of the rounded boards in the given corner
		/// </summary>
		/// <param name="corner">corner number, 1 to 4</param>
		/// <param name="zValue">z coord of puck or player</param>
		/// <returns></returns>
		public float GetCornerBoundX(byte corner, float zValue)
		{
			// Corner numbers other than 1 to 4 match no branch and return 0.
			float xBound = 0f;
			if (corner == 1)
			{
				// Corner 1 is negative x, positive z. For z of 856 or more no branch matches, and
				// -450 is returned, outside the side board at -427.
				xBound = -450f; // insure failure
				// Below z = 642 the straight side board applies. From there each branch
				// interpolates linearly between consecutive (z, x) points: (642,-427), (671,-426),
				// (709,-417), (743,-402), (774,-382), (810,-345), (838,-302), (856,-244). Example:
				// z = 690 gives (690-671)/38*9 - 426 = -421.5. A z exactly on a breakpoint takes
				// the later branch, and since the segments meet there, x is the same.
				if (zValue < 642f)
				{
					xBound = -427;
				}
				else if (zValue < 671)
				{
					xBound = (zValue - 642) / 29;
					xBound *= 1;
					xBound -= 427;
				}
				else if (zValue < 709)
				{
					xBound = (zValue - 671) / 38;
					xBound *= 9;
					xBound -= 426;
				}
				else if (zValue < 743)
				{
					xBound = (zValue - 709) / 34;
					xBound *= 15;
					xBound -= 417;
				}
				else if (zValue < 774)
				{
					xBound = (zValue - 743) / 31;
					xBound *= 20;
					xBound -= 402;
				}
				else if (zValue < 810)
				{
					xBound = (zValue - 774) / 36;
					xBound *= 37;
					xBound -= 382;
				}
				else if (zValue < 838)
				{
					xBound = (zValue - 810) / 28;
					xBound *= 43;
					xBound -= 345;
				}
				else if (zValue < 856)
				{
					xBound = (zValue - 838) / 18;
					xBound *= 58;
					xBound -= 302;
				}
			}
			else if (corner == 2)
			{
				// Corner 2 mirrors corner 1 across z = 0. The offset from the breakpoint is
				// negative, so the slopes are negated. Example: z = -690 gives (-690+671)/38*-9 -
				// 426 = -421.5, matching corner 1 at z = 690. For z of -856 or below, -450 is
				// returned.
				xBound = -450f; // insure failure
				if (zValue > -642)
				{
					xBound = -427;
				}
				else if (zValue > -671)
				{
					xBound = (zValue - -642) / 29;
					xBound *= -1;
					xBound -= 427;
				}
				else if (zValue > -709)
				{
					xBound = (zValue - -671) / 38;
					xBound *= -9;
					xBound -= 426;
				}
				else if (zValue > -743)
				{
					xBound = (zValue - -709) / 34;
					xBound *= -15;
					xBound -= 417;
				}
				else if (zValue > -774)
				{
					xBound = (zValue - -743) / 31;
					xBound *= -20;
					xBound -= 402;
				}
				else if (zValue > -810)
				{
					xBound = (zValue - -774) / 36;
					xBound *= -37;
					xBound -= 382;
				}
				else if (zValue > -838)
				{
					xBound = (zValue - -810) / 28;
					xBound *= -43;
					xBound -= 345;
				}
				else if (zValue > -856)
				{
					xBound = (zValue - -838) / 18;
					xBound *= -58;
					xBound -= 302;
				}
			}
			else if (corner == 3)
			{
				// Corner 3 mirrors corner 2 across x = 0 (positive x, negative z), working upward
				// from +427. For z of -856 or below, 450 is returned.
				xBound = 450f; // insure failure
				if (zValue > -642)
				{
					xBound = 427;
				}
				else if (zValue > -671)
				{
					xBound = (zValue - -642) / 29;
					xBound *= 1;
					xBound += 427;
				}
				else if (zValue > -709)
				{
					xBound = (zValue - -671) / 38;
					xBound *= 9;
					xBound += 426;
				}
				else if (zValue > -743)
				{
					xBound = (zValue - -709) / 34;
					xBound *= 15;
					xBound += 417;
				}
				else if (zValue > -774)
				{
					xBound = (zValue - -743) / 31;
					xBound *= 20;
					xBound += 402;
				}
				else if (zValue > -810)
				{
					xBound = (zValue - -774) / 36;
					xBound *= 37;
					xBound += 382;
				}
				else if (zValue > -838)
				{
					xBound = (zValue - -810) / 28;
					xBound *= 43;
					xBound += 345;
				}
				else if (zValue > -856)
				{
					xBound = (zValue - -838) / 18;
					xBound *= 58;
					xBound += 302;
				}
			}
			else if (corner == 4)
			{
				// Corner 4 mirrors corner 1 across x = 0 (positive x, positive z). For z of 856 or
				// more, 450 is returned.
				xBound = 450f; // insure failure
				if (zValue < 642)
				{
					xBound = 427;
				}
				else if (zValue < 671)
				{
					xBound = (zValue - 642) / 29;
					xBound *= -1;
					xBound += 427;
				}
				else if (zValue < 709)
				{
					xBound = (zValue - 671) / 38;
					xBound *= -9;
					xBound += 426;
				}
				else if (zValue < 743)
				{
					xBound = (zValue - 709) / 34;
					xBound *= -15;
					xBound += 417;
				}
				else if (zValue < 774)
				{
					xBound = (zValue - 743) / 31;
					xBound *= -20;
					xBound += 402;
				}
				else if (zValue < 810)
				{
					xBound = (zValue - 774) / 36;
					xBound *= -37;
					xBound += 382;
				}
				else if (zValue < 838)
				{
					xBound = (zValue - 810) / 28;
					xBound *= -43;
					xBound += 345;
				}
				else if (zValue < 856)
				{
					xBound = (zValue - 838) / 18;
					xBound *= -58;
					xBound += 302;
				}
			}
			return xBound;
		}

		/// <summary>
		/// z bound of the rounded boards in the given corner
		/// </summary>
		/// <param name="corner">corner number, 1 to 4</param>
		/// <param name="xValue">x coord of puck or player</param>
		/// <returns></returns>
		public float GetCornerBoundZ(byte corner, float xValue)
		{
				// Inverse of GetCornerBoundX on the same polyline: given x, it returns the z of
				// the curved board. Corner numbers other than 1 to 4 return 0.
				float zBound = 0f;
				if (corner == 1)
				{
					// For x of -427 or less no branch matches, and 900 is returned, beyond the end
					// board at 856.
					zBound = 900; // created to insure failure
					// Nearer the centre than x = -244 the straight end board at z = 856 applies.
					if (xValue > -244)
					{
						zBound = 856;
					}
					else if (xValue > -302)
					{
						zBound = (xValue - -244) / 58;
						zBound *= 18;
						zBound += 856;
					}
					else if (xValue > -345)
					{
						// Example: x = -323.5 gives (-323.5+302)/43*28 + 838 = 824.
						// GetCornerBoundX(1, 824) gives back -323.5.
						zBound = (xValue - -302) / 43;
						zBound *= 28;
						zBound += 838;
					}
					else if (xValue > -382)
					{
						zBound = (xValue - -345) / 37;
						zBound *= 36;
						zBound += 810;
					}
					else if (xValue > -402)
					{
						zBound = (xValue - -382) / 20;
						zBound *= 31;
						zBound += 774;
					}
					else if (xValue > -417)
					{
						zBound = (xValue - -402) / 15;
						zBound *= 34;
						zBound += 743;
					}
					else if (xValue > -426)
					{
						zBound = (xValue - -417) / 9;
						zBound *= 38;
						zBound += 709;
					}
					else if (xValue > -427)
					{
						// The last segment is one unit wide in x (-426 to -427) but spans 29 units
						// of z, from 671 down to 642.
						zBound = (xValue - -426) / 1;
						zBound *= 29;
						zBound += 671;
					}
				}
				else if (corner == 2)
				{
					// Same breakpoints as corner 1 with z negated. Returns -856 for x > -244 and
					// -900 for x of -427 or less.
					zBound = -900; // created to insure failure
					if (xValue > -244)
					{
						zBound = -856;
					}
					else if (xValue > -302)
					{
						zBound = (xValue - -244) / 58;
						zBound *= -18;
						zBound -= 856;
					}
					else if (xValue > -345)
					{
						zBound = (xValue - -302) / 43;
						zBound *= -28;
						zBound -= 838;
					}
					else if (xValue > -382)
					{
						zBound = (xValue - -345) / 37;
						zBound *= -36;
						zBound -= 810;
					}
					else if (xValue > -402)
					{
						zBound = (xValue - -382) / 20;
						zBound *= -31;
						zBound -= 774;
					}
					else if (xValue > -417)
					{
						zBound = (xValue - -402) / 15;
						zBound *= -34;
						zBound -= 743;
					}
					else if (xValue > -426)
					{
						zBound = (xValue - -417) / 9;
						zBound *= -38;
						zBound -= 709;
					}
					else if (xValue > -427)
					{
						zBound = (xValue - -426) / 1;
						zBound *= -29;
						zBound -= 671;
					}
				}
				else if (corner == 3)
				{
					// Positive-x mirror of corner 2. Returns -856 for x < 244 and -900 for x of
					// 427 or more.
					zBound = -900; // created to insure failure
					if (xValue < 244)
					{
						zBound = -856;
					}
					else if (xValue < 302)
					{
						zBound = (xValue - 244) / 58;
						zBound *= 18;
						zBound -= 856;
					}
					else if (xValue < 345)
					{
						zBound = (xValue - 302) / 43;
						zBound *= 28;
						zBound -= 838;
					}
					else if (xValue < 382)
					{
						zBound = (xValue - 345) / 37;
						zBound *= 36;
						zBound -= 810;
					}
					else if (xValue < 402)
					{
						zBound = (xValue - 382) / 20;
						zBound *= 31;
						zBound -= 774;
					}
					else if (xValue < 417)
					{
						zBound = (xValue - 402) / 15;
						zBound *= 34;
						zBound -= 743;
					}
					else if (xValue < 426)
					{
						zBound = (xValue - 417) / 9;
						zBound *= 38;
						zBound -= 709;
					}
					else if (xValue < 427)
					{
						zBound = (xValue - 426) / 1;
						zBound *= 29;
						zBound -= 671;
					}
				}
				else if (corner == 4)
				{
					// Positive-x mirror of corner 1. Returns 856 for x < 244 and 900 for x of 427
					// or more.
					zBound = 900; // created to insure failure
					if (xValue < 244)
					{
						zBound = 856;
					}
					else if (xValue < 302)
					{
						zBound = (xValue - 244) / 58;
						zBound *= -18;
						zBound += 856;
					}
					else if (xValue < 345)
					{
						zBound = (xValue - 302) / 43;
						zBound *= -28;
						zBound += 838;
					}
					else if (xValue < 382)
					{
						zBound = (xValue - 345) / 37;
						zBound *= -36;
						zBound += 810;
					}
					else if (xValue < 402)
					{
						zBound = (xValue - 382) / 20;
						zBound *= -31;
						zBound += 774;
					}
					else if (xValue < 417)
					{
						zBound = (xValue - 402) / 15;
						zBound *= -34;
						zBound += 743;
					}
					else if (xValue < 426)
					{
						zBound = (xValue - 417) / 9;
						zBound *= -38;
						zBound += 709;
					}
					else if (xValue < 427)
					{
						zBound = (xValue - 426) / 1;
						zBound *= -29;
						zBound += 671;
					}
				}
				return zBound;
		}

		/// <summary>
		/// Sets blend, depth and rasterizer state on the shared device itself, so the result does
		/// not depend on state left by earlier draws such as DrawPlexiglass.
		/// </summary>
		public void DrawArena(Cameras.Camera camera) {
			// Ice and walls are not translucent
			Program.graphicsDevice.BlendState = BlendState.Opaque;

			// Ensure the entire depth buffer is drawn
			Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;

			// Cull backfacing polygons
			Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

			// Draw every arena part
			foreach (ModelMesh msh in arena.Meshes) {
				// The foreach casts each effect to BasicEffect. Every arena mesh must therefore
				// use BasicEffect, or an InvalidCastException is thrown.
				foreach (BasicEffect effect in msh.Effects) {
					effect.World = world;

					// Use the matrices provided by the 3D-camera!
					effect.View = camera.view;
					effect.Projection = camera.projection;

					effect.LightingEnabled = true;
					// The ambient level is lower than the plexiglass's 0.6.
					effect.AmbientLightColor = new Vector3(0.4f);
				}
				msh.Draw();
			}

			// Turns the camera's z position into a small shader input. A camera at z = 1000 gives
			// 0.05.
			float cameraAdjustment = camera.position.Z / 20000.0f;
			// The whole ice draw below runs once for each pass of the effect's current technique.
			foreach (EffectPass pass in reflectionEffect.CurrentTechnique.Passes) {
				foreach (ModelMesh msh in ice.Meshes) {
					foreach (ModelMeshPart mshPart in msh.MeshParts) {
						// The replaced effect stays on the ice model after this call. Its
						// parameters are set again every frame because view, projection and
						// cameraAdjustment follow the camera. Each parameter name looked up below
						// must exist in ReflectionEffect.
						mshPart.Effect = reflectionEffect;
						mshPart.Effect.Parameters["World"].SetValue(world);
						mshPart.Effect.Parameters["View"].SetValue(camera.view);
						mshPart.Effect.Parameters["Projection"].SetValue(camera.projection);
						mshPart.Effect.Parameters["RefractionMap"].SetValue(iceTexture);
						mshPart.Effect.Parameters["ReflectionMap"].SetValue(reflectionMapTexture);
						mshPart.Effect.Parameters["NormalMap"].SetValue(normalMapTexture);
						mshPart.Effect.Parameters["CameraAdjustment"].SetValue(cameraAdjustment);
					}
					msh.Draw();
				}
			}
		}

		/// <summary>
		/// Non-premultiplied alpha blending mixes with what the frame already holds, so drawing
		/// this after DrawArena lets the arena show through the glass. CullNone keeps both faces of
		/// each pane visible.
		/// </summary>
		public void DrawPlexiglass(Cameras.Camera camera) {
			// Alpha blended for plexiglass
			Program.graphicsDevice.BlendState = BlendState.NonPremultiplied;

			// Ensure the entire depth buffer is drawn
			Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;

			// Draw backfacing polygons
			Program.graphicsDevice.RasterizerState = RasterizerState.CullNone;

			foreach (ModelMesh msh in plexiglass.Meshes) {
				// The same BasicEffect cast as in DrawArena applies: every plexiglass mesh must
				// use BasicEffect.
				foreach (BasicEffect effect in msh.Effects) {
					effect.World = world;

					// Use the matrices provided by the 3D-camera!
					effect.View = camera.view;
					effect.Projection = camera.projection;

					effect.LightingEnabled = true;
					effect.AmbientLightColor = new Vector3(0.6f);
				}
				msh.Draw();
			}
		}
	}
}

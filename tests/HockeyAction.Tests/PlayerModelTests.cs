/*
 * Loads the player model through the game's content manager, checks that every mesh effect is a
 * SkinnedEffect and that each named clip exists, then samples poses with an AnimationPlayer. A
 * looping clip sampled one full duration later gives the same pose. A non-looping clip held past
 * its end keeps its last pose.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModelLibrary;
using Xunit;

namespace HockeyAction.Tests
{
    public class PlayerModelTests
    {
        /// <summary>
        /// StartClip restarts the clip, so each time is measured from the clip's start. The bone
        /// array is cloned so that later calls on the same player cannot change a pose kept for
        /// comparison.
        /// </summary>
        static Matrix[] PoseAt(AnimationPlayer player, AnimationClip clip, bool loop, TimeSpan time)
        {
            player.StartClip(clip, loop);
            player.UpdateBoneTransforms(time, true);
            return (Matrix[])player.GetBoneTransforms().Clone();
        }

        [Fact]
        public void PlayerModelLoopsItsSkatingClipAndHoldsTheLastPoseOfAFall()
        {
            using (GameHarness harness = new GameHarness())
            {
                Model model = harness.Game.Content.Load<Model>("Models/HockeyPlayers/PlayerIdle");
                SkinningData skinningData = (SkinningData)model.Tag;

                Assert.All(model.Meshes.SelectMany(mesh => mesh.Effects), effect => Assert.IsType<SkinnedEffect>(effect));
                foreach (string name in new[] { "Idle", "FaceOffPosition", "IdleWithPuck", "SkateWithoutPuck", "SkateWithPuck",
                                                "SkateBackwardsWithoutPuck", "FaceOffDraw", "Pass", "WristShot", "Slapshot",
                                                "SlapshotUp", "SlapshotDown", "IsHitting", "Falling", "SitsDown" })
                    Assert.True(skinningData.AnimationClips.ContainsKey(name), name);

                AnimationPlayer player = new AnimationPlayer(skinningData);

                AnimationClip skate = skinningData.AnimationClips["SkateWithoutPuck"];
                // For a 4 s clip the quarter is 1 s. Looping, 5 s must match 1 s, and 2 s must
                // differ.
                TimeSpan quarter = TimeSpan.FromTicks(skate.Duration.Ticks / 4);
                Matrix[] early = PoseAt(player, skate, true, quarter);
                Matrix[] wrapped = PoseAt(player, skate, true, skate.Duration + quarter);
                Assert.Equal(early, wrapped);
                Assert.NotEqual(early, PoseAt(player, skate, true, quarter + quarter));

                AnimationClip fall = skinningData.AnimationClips["Falling"];
                // Sampling at one and at two durations gives the same pose, and it differs from
                // the pose at time zero.
                Matrix[] last = PoseAt(player, fall, false, fall.Duration);
                Assert.Equal(last, PoseAt(player, fall, false, fall.Duration + fall.Duration));
                Assert.NotEqual(last, PoseAt(player, fall, false, TimeSpan.Zero));
            }
        }
    }
}

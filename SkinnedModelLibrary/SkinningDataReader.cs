using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModelLibrary
{
    /// <summary>
    /// Reads the SkinningData that SkinnedModelPipeline's SkinningDataWriter writes into a model's
    /// .xnb file. The writer names this reader, so its full name and assembly must not change.
    /// </summary>
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        /// <summary>
        /// Reads the clips, then the bind pose, inverse bind pose and hierarchy of each bone.
        /// </summary>
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            int clipCount = input.ReadInt32();
            Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>(clipCount);

            for (int i = 0; i < clipCount; i++)
            {
                string name = input.ReadString();
                TimeSpan duration = TimeSpan.FromTicks(input.ReadInt64());

                int keyframeCount = input.ReadInt32();
                List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);

                for (int k = 0; k < keyframeCount; k++)
                {
                    int bone = input.ReadInt32();
                    TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                    Matrix transform = input.ReadMatrix();

                    keyframes.Add(new Keyframe(bone, time, transform));
                }

                animationClips.Add(name, new AnimationClip(duration, keyframes));
            }

            int boneCount = input.ReadInt32();
            Matrix[] bindPose = new Matrix[boneCount];
            Matrix[] inverseBindPose = new Matrix[boneCount];
            int[] skeletonHierarchy = new int[boneCount];

            for (int i = 0; i < boneCount; i++)
                bindPose[i] = input.ReadMatrix();

            for (int i = 0; i < boneCount; i++)
                inverseBindPose[i] = input.ReadMatrix();

            for (int i = 0; i < boneCount; i++)
                skeletonHierarchy[i] = input.ReadInt32();

            return new SkinningData(animationClips, bindPose, inverseBindPose, skeletonHierarchy);
        }
    }
}

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using SkinnedModelLibrary;

namespace SkinnedModelPipeline
{
    /// <summary>
    /// Writes the SkinningData in Model.Tag into the .xnb file, in the layout that
    /// SkinnedModelLibrary.SkinningDataReader reads.
    /// </summary>
    [ContentTypeWriter]
    public class SkinningDataWriter : ContentTypeWriter<SkinningData>
    {
        /// <summary>
        /// Writes the clips, then the bind pose, inverse bind pose and hierarchy of each bone.
        /// </summary>
        protected override void Write(ContentWriter output, SkinningData value)
        {
            output.Write(value.AnimationClips.Count);

            foreach (KeyValuePair<string, AnimationClip> pair in value.AnimationClips)
            {
                output.Write(pair.Key);
                output.Write(pair.Value.Duration.Ticks);
                output.Write(pair.Value.Keyframes.Count);

                foreach (Keyframe keyframe in pair.Value.Keyframes)
                {
                    output.Write(keyframe.Bone);
                    output.Write(keyframe.Time.Ticks);
                    output.Write(keyframe.Transform);
                }
            }

            output.Write(value.BindPose.Count);

            foreach (Matrix transform in value.BindPose)
                output.Write(transform);

            foreach (Matrix transform in value.InverseBindPose)
                output.Write(transform);

            foreach (int parentBone in value.SkeletonHierarchy)
                output.Write(parentBone);
        }

        /// <summary>
        /// The game finds the reader by this name, so it must match the reader's namespace, class
        /// and assembly.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SkinnedModelLibrary.SkinningDataReader, SkinnedModelLibrary";
        }

        /// <summary>
        /// The type the reader returns.
        /// </summary>
        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SkinnedModelLibrary.SkinningData, SkinnedModelLibrary";
        }
    }
}

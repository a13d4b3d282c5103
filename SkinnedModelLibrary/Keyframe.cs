using System;
using Microsoft.Xna.Framework;

namespace SkinnedModelLibrary
{
    /// <summary>
    /// The pose of one bone at one moment of an animation clip. The transform is relative to the
    /// bone's parent, like the entries of SkinningData.BindPose.
    /// </summary>
    public class Keyframe
    {
        /// <summary>
        /// Creates a keyframe for the bone with the given index.
        /// </summary>
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        /// <summary>
        /// Index of the bone this keyframe animates, in SkinningData bone order.
        /// </summary>
        public int Bone { get; private set; }

        /// <summary>
        /// Time from the start of the clip at which the bone takes this pose.
        /// </summary>
        public TimeSpan Time { get; private set; }

        /// <summary>
        /// Bone transform relative to the parent bone.
        /// </summary>
        public Matrix Transform { get; private set; }
    }
}

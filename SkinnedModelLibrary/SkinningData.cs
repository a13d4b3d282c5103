using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace SkinnedModelLibrary
{
    /// <summary>
    /// The skeleton and animation clips of a skinned model. The content pipeline stores it in
    /// Model.Tag. One instance is shared by every player drawn with the model, so it never
    /// changes after loading; the per-player state lives in AnimationPlayer.
    /// </summary>
    public class SkinningData
    {
        /// <summary>
        /// Creates the skinning data. All bone lists are in the same order, with every parent
        /// before its children.
        /// </summary>
        public SkinningData(IDictionary<string, AnimationClip> animationClips, IList<Matrix> bindPose,
            IList<Matrix> inverseBindPose, IList<int> skeletonHierarchy)
        {
            if (animationClips == null)
                throw new ArgumentNullException("animationClips");
            if (bindPose == null)
                throw new ArgumentNullException("bindPose");
            if (inverseBindPose == null)
                throw new ArgumentNullException("inverseBindPose");
            if (skeletonHierarchy == null)
                throw new ArgumentNullException("skeletonHierarchy");
            if (inverseBindPose.Count != bindPose.Count || skeletonHierarchy.Count != bindPose.Count)
                throw new ArgumentException("The bind pose, inverse bind pose and hierarchy must have one entry per bone.");

            AnimationClips = new ReadOnlyDictionary<string, AnimationClip>(new Dictionary<string, AnimationClip>(animationClips));
            BindPose = new ReadOnlyCollection<Matrix>(new List<Matrix>(bindPose));
            InverseBindPose = new ReadOnlyCollection<Matrix>(new List<Matrix>(inverseBindPose));
            SkeletonHierarchy = new ReadOnlyCollection<int>(new List<int>(skeletonHierarchy));
        }

        /// <summary>
        /// The animation clips of the model, by the name of the animation in the source file.
        /// </summary>
        public ReadOnlyDictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>
        /// Bind pose of each bone, relative to its parent bone.
        /// </summary>
        public ReadOnlyCollection<Matrix> BindPose { get; private set; }

        /// <summary>
        /// Inverse of each bone's absolute bind pose: takes a vertex from model space into the
        /// bone's space.
        /// </summary>
        public ReadOnlyCollection<Matrix> InverseBindPose { get; private set; }

        /// <summary>
        /// Index of each bone's parent bone, or -1 for the root bone.
        /// </summary>
        public ReadOnlyCollection<int> SkeletonHierarchy { get; private set; }
    }
}

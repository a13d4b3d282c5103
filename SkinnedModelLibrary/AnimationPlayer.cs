using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModelLibrary
{
    /// <summary>
    /// Plays the animation clips of one skinned model instance. Each player needs its own
    /// AnimationPlayer; the SkinningData it reads is shared and left unchanged.
    /// </summary>
    public class AnimationPlayer
    {
        private readonly SkinningData skinningData;
        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;

        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private int currentKeyframe;
        private bool looping;

        /// <summary>
        /// Creates a player for a model. Until a clip is started every bone is in its bind pose.
        /// </summary>
        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");

            this.skinningData = skinningData;

            int boneCount = skinningData.BindPose.Count;
            boneTransforms = new Matrix[boneCount];
            worldTransforms = new Matrix[boneCount];
            skinTransforms = new Matrix[boneCount];

            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        /// <summary>
        /// Starts a clip from its first frame, even when it is the clip already playing.
        /// </summary>
        /// <param name="clip">The clip to play.</param>
        /// <param name="infiniteDuration">True loops the clip; false plays it once and then holds
        /// its last pose.</param>
        public void StartClip(AnimationClip clip, bool infiniteDuration)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");

            currentClip = clip;
            looping = infiniteDuration;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;

            // Bones the clip does not key keep their bind pose.
            skinningData.BindPose.CopyTo(boneTransforms, 0);

            // Apply the keys at time zero so the first pose is ready before the first update.
            ApplyKeyframes(TimeSpan.Zero);
        }

        /// <summary>
        /// Moves the current clip to a new time and sets the bone transforms for it.
        /// </summary>
        /// <param name="time">The elapsed time to add, or the absolute clip time.</param>
        /// <param name="relativeToCurrentTime">True adds time to the current time; false jumps to
        /// it.</param>
        public void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (currentClip == null)
                return;

            if (relativeToCurrentTime)
                time += currentTime;

            if (time < TimeSpan.Zero)
                time = TimeSpan.Zero;

            TimeSpan duration = currentClip.Duration;
            if (duration <= TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            else if (time >= duration)
            {
                // A looping clip wraps round; a clip played once stays on its last frame.
                if (looping)
                    time = TimeSpan.FromTicks(time.Ticks % duration.Ticks);
                else
                    time = duration;
            }

            // Going back in time replays the keyframes from the start.
            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }

            currentTime = time;
            ApplyKeyframes(time);
        }

        /// <summary>
        /// Builds the absolute transform of every bone from the given bone transforms, placed in
        /// the world by rootTransform.
        /// </summary>
        /// <param name="rootTransform">World matrix of the model.</param>
        /// <param name="boneTransforms">One transform per bone, relative to its parent bone, for
        /// example a copy of GetBoneTransforms().</param>
        public void UpdateWorldTransforms(Matrix rootTransform, Matrix[] boneTransforms)
        {
            if (boneTransforms == null)
                throw new ArgumentNullException("boneTransforms");
            if (boneTransforms.Length < worldTransforms.Length)
                throw new ArgumentException("One transform is needed for each bone.", "boneTransforms");

            IList<int> hierarchy = skinningData.SkeletonHierarchy;

            worldTransforms[0] = boneTransforms[0] * rootTransform;

            // Parents come before their children, so each parent is already done.
            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parentBone = hierarchy[bone];
                Matrix parentTransform = parentBone < 0 ? rootTransform : worldTransforms[parentBone];

                worldTransforms[bone] = boneTransforms[bone] * parentTransform;
            }
        }

        /// <summary>
        /// Builds the skin transforms from the world transforms: each is the inverse bind pose
        /// times the world transform of the bone.
        /// </summary>
        public void UpdateSkinTransforms()
        {
            IList<Matrix> inverseBindPose = skinningData.InverseBindPose;

            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = inverseBindPose[bone] * worldTransforms[bone];
        }

        /// <summary>
        /// Gets the bone transforms of the current pose, relative to the parent bones. The array
        /// belongs to this player and changes on the next update.
        /// </summary>
        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }

        /// <summary>
        /// Gets the skin transforms to give SkinnedEffect.SetBoneTransforms. The array belongs to
        /// this player and changes on the next update.
        /// </summary>
        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }

        /// <summary>
        /// Applies every keyframe from the current one up to the given time.
        /// </summary>
        private void ApplyKeyframes(TimeSpan time)
        {
            IList<Keyframe> keyframes = currentClip.Keyframes;

            while (currentKeyframe < keyframes.Count)
            {
                Keyframe keyframe = keyframes[currentKeyframe];

                if (keyframe.Time > time)
                    break;

                if (keyframe.Bone >= 0 && keyframe.Bone < boneTransforms.Length)
                    boneTransforms[keyframe.Bone] = keyframe.Transform;

                currentKeyframe++;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModelLibrary;

namespace SkinnedModelPipeline
{
    /// <summary>
    /// Builds a model drawn with SkinnedEffect and stores its skeleton and animation clips as
    /// SkinningData in Model.Tag. Every animation of the source file becomes one clip, named as in
    /// the file.
    /// </summary>
    [ContentProcessor(DisplayName = "Skinned Model Processor")]
    public class SkinnedModelProcessor : ModelProcessor
    {
        private int keyframeRate = 30;

        /// <summary>
        /// Always SkinnedEffect: the game casts every effect of the model to SkinnedEffect.
        /// Setting another value has no effect.
        /// </summary>
        [DefaultValue(MaterialProcessorDefaultEffect.SkinnedEffect)]
        public override MaterialProcessorDefaultEffect DefaultEffect
        {
            get { return MaterialProcessorDefaultEffect.SkinnedEffect; }
            set { }
        }

        /// <summary>
        /// Keys per second added between the keys of the source by interpolation, since the
        /// player steps from key to key. 0 keeps only the keys of the source.
        /// </summary>
        [DefaultValue(30)]
        public virtual int KeyframeRate
        {
            get { return keyframeRate; }
            set { keyframeRate = value; }
        }

        /// <summary>
        /// Converts the scene into a skinned model with its SkinningData in Model.Tag.
        /// </summary>
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            RemoveUnskinnedGeometry(input, context);

            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
                throw new InvalidContentException("Input skeleton not found.", input.Identity);

            // The game draws with the skin transforms only, so every mesh must already be in
            // model space.
            FlattenTransforms(input, skeleton);

            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);
            if (bones.Count > SkinnedEffect.MaxBones)
            {
                throw new InvalidContentException(string.Format(
                    "Skeleton has {0} bones, but the maximum supported is {1}.",
                    bones.Count, SkinnedEffect.MaxBones), input.Identity);
            }

            // The base processor may rotate and scale the whole scene (RotationX, Scale, ...), so
            // the skeleton is read only after it.
            ModelContent model = base.Process(input, context);

            List<Matrix> bindPose = new List<Matrix>();
            List<Matrix> inverseBindPose = new List<Matrix>();
            List<int> skeletonHierarchy = new List<int>();

            foreach (BoneContent bone in bones)
            {
                bindPose.Add(bone.Transform);
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                skeletonHierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
            }

            Dictionary<string, AnimationClip> animationClips = ProcessAnimations(skeleton.Animations, bones, context);

            model.Tag = new SkinningData(animationClips, bindPose, inverseBindPose, skeletonHierarchy);

            return model;
        }

        /// <summary>
        /// SkinnedEffect cannot draw geometry without skin weights, so such geometry is left out
        /// with a warning.
        /// </summary>
        private static void RemoveUnskinnedGeometry(NodeContent node, ContentProcessorContext context)
        {
            MeshContent mesh = node as MeshContent;
            if (mesh != null)
            {
                for (int i = mesh.Geometry.Count - 1; i >= 0; i--)
                {
                    if (!mesh.Geometry[i].Vertices.Channels.Contains(VertexChannelNames.Weights(0)))
                    {
                        context.Logger.Log(LogLevel.Warning, string.Format(
                            "Mesh \"{0}\" has geometry without skin weights. It is left out of the model.", mesh.Name));
                        mesh.Geometry.RemoveAt(i);
                    }
                }
            }

            foreach (NodeContent child in node.Children)
                RemoveUnskinnedGeometry(child, context);
        }

        /// <summary>
        /// Bakes the transforms of every node outside the skeleton into its contents, leaving
        /// those nodes at identity.
        /// </summary>
        private static void FlattenTransforms(NodeContent node, BoneContent skeleton)
        {
            foreach (NodeContent child in node.Children)
            {
                if (child == skeleton)
                    continue;

                MeshHelper.TransformScene(child, child.Transform);
                child.Transform = Matrix.Identity;

                FlattenTransforms(child, skeleton);
            }
        }

        /// <summary>
        /// Turns each animation into a clip. Channels that animate something other than a bone
        /// are skipped.
        /// </summary>
        private Dictionary<string, AnimationClip> ProcessAnimations(AnimationContentDictionary animations,
            IList<BoneContent> bones, ContentProcessorContext context)
        {
            Dictionary<string, int> boneMap = new Dictionary<string, int>();
            for (int i = 0; i < bones.Count; i++)
            {
                if (bones[i].Name != null && !boneMap.ContainsKey(bones[i].Name))
                    boneMap.Add(bones[i].Name, i);
            }

            Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();

            foreach (KeyValuePair<string, AnimationContent> animation in animations)
            {
                List<Keyframe> keyframes = new List<Keyframe>();
                TimeSpan duration = animation.Value.Duration;

                foreach (KeyValuePair<string, AnimationChannel> channel in animation.Value.Channels)
                {
                    int boneIndex;
                    if (!boneMap.TryGetValue(channel.Key, out boneIndex))
                    {
                        context.Logger.Log(LogLevel.Info, string.Format(
                            "Animation \"{0}\": channel \"{1}\" is not a bone and is skipped.", animation.Key, channel.Key));
                        continue;
                    }

                    AddChannelKeyframes(keyframes, boneIndex, channel.Value);

                    // A constant channel arrives as a single key, so the duration is never taken
                    // from the keys alone, but it has to cover them.
                    if (channel.Value.Count > 0 && channel.Value[channel.Value.Count - 1].Time > duration)
                        duration = channel.Value[channel.Value.Count - 1].Time;
                }

                if (keyframes.Count == 0)
                    context.Logger.Log(LogLevel.Warning, string.Format("Animation \"{0}\" animates no bone.", animation.Key));

                List<Keyframe> sorted = keyframes.OrderBy(k => k.Time).ThenBy(k => k.Bone).ToList();
                animationClips.Add(animation.Key, new AnimationClip(duration, sorted));
            }

            return animationClips;
        }

        /// <summary>
        /// Adds the keys of one bone, with interpolated keys between them at KeyframeRate.
        /// </summary>
        private void AddChannelKeyframes(List<Keyframe> keyframes, int boneIndex, AnimationChannel channel)
        {
            for (int i = 0; i < channel.Count; i++)
            {
                AnimationKeyframe key = channel[i];
                keyframes.Add(new Keyframe(boneIndex, key.Time, key.Transform));

                if (keyframeRate <= 0 || i + 1 >= channel.Count)
                    continue;

                AnimationKeyframe nextKey = channel[i + 1];
                TimeSpan span = nextKey.Time - key.Time;
                int steps = (int)Math.Ceiling(span.TotalSeconds * keyframeRate);

                for (int step = 1; step < steps; step++)
                {
                    float amount = (float)step / steps;
                    TimeSpan time = key.Time + TimeSpan.FromTicks((long)(span.Ticks * (double)step / steps));

                    keyframes.Add(new Keyframe(boneIndex, time, Interpolate(key.Transform, nextKey.Transform, amount)));
                }
            }
        }

        /// <summary>
        /// Blends two bone transforms by scale, rotation and translation. A transform that cannot
        /// be split that way is held instead.
        /// </summary>
        private static Matrix Interpolate(Matrix from, Matrix to, float amount)
        {
            Vector3 fromScale, toScale, fromTranslation, toTranslation;
            Quaternion fromRotation, toRotation;

            if (!from.Decompose(out fromScale, out fromRotation, out fromTranslation) ||
                !to.Decompose(out toScale, out toRotation, out toTranslation))
                return from;

            return Matrix.CreateScale(Vector3.Lerp(fromScale, toScale, amount)) *
                   Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount)) *
                   Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SkinnedModelLibrary
{
    /// <summary>
    /// One named animation of a skinned model: the keyframes of all its bones, sorted by time.
    /// </summary>
    public class AnimationClip
    {
        /// <summary>
        /// Creates a clip. The keyframes must already be sorted by time.
        /// </summary>
        public AnimationClip(TimeSpan duration, IList<Keyframe> keyframes)
        {
            if (keyframes == null)
                throw new ArgumentNullException("keyframes");

            Duration = duration;
            Keyframes = new ReadOnlyCollection<Keyframe>(new List<Keyframe>(keyframes));
        }

        /// <summary>
        /// Length of the clip. A looping clip wraps here and a clip played once stops here.
        /// </summary>
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// The keyframes of all bones, sorted by time.
        /// </summary>
        public ReadOnlyCollection<Keyframe> Keyframes { get; private set; }
    }
}

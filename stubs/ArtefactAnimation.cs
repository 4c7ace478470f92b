// Stand-in for Artefact.Animation (not served), written from the program's calls.
// Only the members the program calls; done with a WPF DoubleAnimation and CubicEase.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace Artefact.Animation
{
    public delegate void EaseObjectCallback(EaseObject eo, double percent);

    public static class AnimationTransitions
    {
        public static IEasingFunction CubicEaseIn = new CubicEase { EasingMode = EasingMode.EaseIn };
        public static IEasingFunction CubicEaseOut = new CubicEase { EasingMode = EasingMode.EaseOut };
    }

    public static class ArtefactAnimator
    {
        // Animates a double property of target to 'to' over 'seconds', starting after 'delay' seconds.
        public static EaseObject AddEase(object target, DependencyProperty property, object to,
            double seconds, IEasingFunction ease, double delay)
        {

            DoubleAnimation anim = new DoubleAnimation();
            anim.To = Convert.ToDouble(to);
            anim.Duration = new Duration(TimeSpan.FromSeconds(seconds));
            anim.BeginTime = TimeSpan.FromSeconds(delay);
            anim.EasingFunction = ease;

            // The Completed handler must be attached before the animation starts (it gets frozen).
            EaseObject eo = new EaseObject(anim);
            ((IAnimatable)target).BeginAnimation(property, anim);
            return eo;
        }
    }

    public class EaseObject
    {
        private readonly List<EaseObjectCallback> completeCallbacks = new List<EaseObjectCallback>();
        private bool completed;

        internal EaseObject(AnimationTimeline animation)
        {
            animation.Completed += Animation_Completed;
        }

        // Runs callback when the animation has finished (percent 1.0).
        public EaseObject OnComplete(EaseObjectCallback callback)
        {
            if (completed)
                callback(this, 1.0);
            else
                completeCallbacks.Add(callback);
            return this;
        }

        private void Animation_Completed(object sender, EventArgs e)
        {
            completed = true;
            EaseObjectCallback[] callbacks = completeCallbacks.ToArray();
            completeCallbacks.Clear();
            foreach (EaseObjectCallback callback in callbacks)
                callback(this, 1.0);
        }
    }
}

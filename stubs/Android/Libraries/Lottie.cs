// Stand-in for Com.Airbnb.Lottie (Lottie binding) and Android.Animation: an animation ends at once; listeners get start and end.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Animation
{
    public class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }
    }
    public class ValueAnimator : Animator { }
    public class StateListAnimator : Java.Lang.Object { }
}

namespace Com.Airbnb.Lottie
{
    /// <summary>PlayAnimation plays nothing: on the main thread's next turn the listeners get start, then end.</summary>
    public class LottieAnimationView : ImageView
    {
        public LottieAnimationView(Context context) : base(context) { }
        public LottieAnimationView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        readonly List<Android.Animation.Animator.IAnimatorListener> listeners = new();
        readonly Android.Animation.ValueAnimator animator = new();
        public float Progress { get; set; }
        public bool IsAnimating { get; private set; }
        public string Animation { get; private set; }
        public void AddAnimatorListener(Android.Animation.Animator.IAnimatorListener l) => listeners.Add(l);
        public void PlayAnimation()
        {
            IsAnimating = true;
            Device.Post(() =>
            {
                foreach (var l in listeners.ToArray()) l.OnAnimationStart(animator);
                IsAnimating = false;
                Progress = 1;
                foreach (var l in listeners.ToArray()) l.OnAnimationEnd(animator);
            });
        }
        /// <summary>
        /// Animation keeps only the raw text of lottie_fileName, or else lottie_rawRes; no
        /// animation file is loaded or drawn, unlike Lottie.
        /// </summary>
        protected internal override void Apply(System.Xml.Linq.XElement e) => Animation = Layouts.Attr(e, "lottie_fileName") ?? Layouts.Attr(e, "lottie_rawRes");
    }
}

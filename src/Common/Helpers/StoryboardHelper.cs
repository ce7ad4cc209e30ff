/*
 * Makes the target visible, waits one second, then fades the animated object's opacity from 1 to 0
 * over three seconds. When the fade ends it raises OnStoryboardCompleted with the target as
 * sender, so a listener can hide or reset it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace WelnoVo.Common.Helpers
{
    /// <summary>
    ///     Shows an update message and fades it out
    /// </summary>
    public static class StoryboardHelper
    {
        /// <summary>
        /// Static, so every subscriber hears every storyboard finish; the sender tells them apart.
        /// </summary>
        public static event EventHandler OnStoryboardCompleted;

        public static void CreateStoryboard(FrameworkElement theOwner, UIElement theTarget, DependencyObject theAnimatedObject)
        {
            theTarget.Visibility = Visibility.Visible;

            var theAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(3))) { BeginTime = TimeSpan.FromSeconds(1) };
            Storyboard.SetTarget(theAnimation, theAnimatedObject);
            Storyboard.SetTargetProperty(theAnimation, new PropertyPath(UIElement.OpacityProperty));

            var theStoryboard = new Storyboard();
            theStoryboard.Children.Add(theAnimation);
            theStoryboard.Completed += (s, e) => OnStoryboardCompleted?.Invoke(theTarget, EventArgs.Empty);
            theStoryboard.Begin(theOwner);
        }
    }
}

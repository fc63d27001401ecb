using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Core.Gestures
{
    /// <summary>
    /// Tap recognizers that briefly dim the tapped view before running the action.
    /// </summary>
    public static class GestureRecognizerFactory
    {
        public static IGestureRecognizer AnimatedTap(Action<View> action)
        {
            return AnimatedTapAsync(view =>
            {
                action(view);
                return Task.FromResult(0);
            });
        }

        /// <summary>
        /// With lockWhileRunning, taps that come while the action still runs are ignored.
        /// </summary>
        public static IGestureRecognizer AnimatedTapAsync(Func<View, Task> action, bool lockWhileRunning = false)
        {
            var running = false;
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) =>
            {
                if (lockWhileRunning && running) return;
                running = true;
                try
                {
                    var view = sender as View;
                    if (view != null)
                    {
                        await view.FadeTo(0.5, 100);
                        await view.FadeTo(1, 100);
                    }
                    await action(view);
                }
                finally
                {
                    running = false;
                }
            };
            return tap;
        }

        /// <summary>
        /// Runs the command found under commandName on the tapped view's binding context.
        /// </summary>
        public static IGestureRecognizer TapCommand(string commandName, object commandParameter)
        {
            var tap = new TapGestureRecognizer { CommandParameter = commandParameter };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandName);
            return tap;
        }
    }
}

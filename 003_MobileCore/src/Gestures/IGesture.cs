namespace Mobile.Core.Gestures
{
    /// <summary>
    /// CanExecuteGesture decides whether ExecuteGesture should run. Pass both the same result and
    /// param so that decision matches the action taken.
    /// </summary>
    public interface IGesture
    {
        /// <summary>
        /// Gesture execution body where param holds additional custom behavior parameter
        /// </summary>
        /// <param name="result">Gesture execution result</param>
        /// <param name="param">Custom behavior parameter</param>
        void ExecuteGesture(GestureResult result, object param);

        /// <summary>
        /// Checker function to determine if a gesture should be executed
        /// </summary>
        /// <param name="result">Gesture execution result</param>
        /// <param name="param">Custom behavior parameter</param>
        bool CanExecuteGesture(GestureResult result, object param);
    }
}

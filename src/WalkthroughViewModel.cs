using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace WaterApp
{
    /// <summary>
    /// The walkthrough's commands: the step button moves on, the skip button closes.
    /// </summary>
    public class WalkthroughViewModel
    {
        public WalkthroughViewModel(Action close, Action moveNext)
        {
            CloseCommand = new Command(close);
            MoveNextCommand = new Command(moveNext);
        }

        public ICommand CloseCommand { get; }
        public ICommand MoveNextCommand { get; }
    }
}

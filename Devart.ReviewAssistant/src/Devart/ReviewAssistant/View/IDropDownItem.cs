using System;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// An entry of a drop-down link menu.
    /// </summary>
    public interface IDropDownItem
    {
        event EventHandler Changed;

        string Text { get; }

        string AlternativeText { get; }

        bool IsEnabled { get; }

        bool IsVisible { get; }

        void Execute();
    }
}

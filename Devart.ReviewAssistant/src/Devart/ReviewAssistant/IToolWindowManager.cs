using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Opens the add-in's tool windows in the IDE.
    /// </summary>
    public interface IToolWindowManager
    {
        void ActivateToolWindow(ToolWindowType toolWindowType, WindowActivationParams activationParams = null);

        void ActivateToolWindow(Type toolControlType, WindowActivationParams activationParams);

        void RegisterToolWindow(Type toolControlType, Type toolWindowType);
    }

    public enum ToolWindowType
    {
        Board,
        Options,
        Reports
    }

    /// <summary>
    /// What to show in a tool window once it is active.
    /// </summary>
    public class WindowActivationParams
    {
    }

    /// <summary>
    /// Selects the tab page of the given control type in a tabbed tool window.
    /// </summary>
    public class TabWindowActivationParams : WindowActivationParams
    {
        public TabWindowActivationParams(Type tabPageControlType)
        {
            TabPageControlType = tabPageControlType;
        }

        public Type TabPageControlType { get; private set; }
    }
}

using System;
using System.Collections.Generic;

namespace MyScripts.GameCore.GamepadWindow
{
    /// <summary>
    /// What the pad's buttons do in one window. Open windows stack up: the top one gets the presses that
    /// GamepadInputEventHandler reads.
    /// </summary>
    public class GamepadWindowActions
    {
        private static readonly List<GamepadWindowActions> Stack = new List<GamepadWindowActions>();

        public Action BPressedEvent;
        public Action XPressedEvent;
        public Action YPressedEvent;
        public Action LTPressedEvent;
        public Action RTPressedEvent;

        public void AddToStack()
        {
            Stack.Remove(this);
            Stack.Add(this);
            // the press that opened this window must not reach it too
            GamepadInputEventHandler.Instance?.PreventDoubleInput();
            BindTopWindow();
        }

        public void RemoveFromStack()
        {
            if (Stack.Remove(this))
            {
                BindTopWindow();
            }
        }

        public bool IsCurrentWindow() => Stack.Count > 0 && Stack[Stack.Count - 1] == this;

        public void ClearEvents()
        {
            BPressedEvent = null;
            XPressedEvent = null;
            YPressedEvent = null;
            LTPressedEvent = null;
            RTPressedEvent = null;
        }

        private static void BindTopWindow()
        {
            var handler = GamepadInputEventHandler.Instance;
            if (handler == null)
            {
                return;
            }

            handler.windowsStackCount = Stack.Count;
            if (Stack.Count == 0)
            {
                handler.ClearEvents();
                return;
            }

            // read the window's actions at the press, so the ones it adds later count too
            var top = Stack[Stack.Count - 1];
            handler.BPressedEvent = () => top.BPressedEvent?.Invoke();
            handler.XPressedEvent = () => top.XPressedEvent?.Invoke();
            handler.YPressedEvent = () => top.YPressedEvent?.Invoke();
            handler.LTPressedEvent = () => top.LTPressedEvent?.Invoke();
            handler.RTPressedEvent = () => top.RTPressedEvent?.Invoke();
        }
    }
}

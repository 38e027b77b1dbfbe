// Stand-in for Rewired's controller maps (ControllerMap, KeyboardMap, MouseMap) and their bindings (ActionElementMap):
// which element of a controller drives which action, held in memory so that remapping changes what the actions answer.
using System.Collections.Generic;

namespace Rewired
{
    public enum Pole { Positive, Negative }
    /// <summary>
    /// Rewired's AxisRange also has a Full member, for a binding over the whole axis; this stub has
    /// only Positive and Negative, so every binding here covers one side of an axis.
    /// </summary>
    public enum AxisRange { Positive, Negative }

    /// <summary>An action that the start declared (ReInput.Configure).</summary>
    public sealed class InputAction
    {
        internal readonly int Id;
        internal InputAction(int id, string name) { Id = id; this.name = name; }
        public string name { get; }
    }

    public class ControllerMap
    {
        internal readonly List<ActionElementMap> Elements = new List<ActionElementMap>();

        public Controller controller { get; internal set; }
        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        public bool enabled { get; set; }

        public bool DeleteElementMap(int elementMapId) => Elements.RemoveAll(a => a.id == elementMapId) > 0;

        internal ActionElementMap Add(InputAction action, Pole pole, AxisRange range, int element)
        {
            var aem = new ActionElementMap { id = ReInput.NextElementMapId++, controllerMap = this };
            aem.Bind(action, pole, range, element);
            Elements.Add(aem);
            return aem;
        }
    }

    public sealed class KeyboardMap : ControllerMap { }
    public sealed class MouseMap : ControllerMap { }

    public sealed class ActionElementMap
    {
        internal ActionElementMap() { }

        public int id { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }
        public int actionId { get; private set; }
        public string actionDescriptiveName { get; private set; }
        public Pole axisContribution { get; private set; }
        public AxisRange axisRange { get; private set; }
        public int elementIdentifierId { get; private set; }
        public string elementIdentifierName { get; private set; }

        internal void Bind(InputAction action, Pole pole, AxisRange range, int element)
        {
            actionId = action.Id;
            actionDescriptiveName = action.name;
            axisContribution = pole;
            axisRange = range;
            elementIdentifierId = element;
            elementIdentifierName = controllerMap.controller.ElementName(element);
        }
    }
}

/*
 * A Variable asset holding one Rewired ActionElementMap, made from the editor's RaldeFen Variables
 * create menu.
 */
using RaldeFen.Variables;
using Rewired;
using UnityEngine;

namespace RaldeFen.DigestedRewired.Variables
{
    [CreateAssetMenu(fileName = "ActionElementMapVariable", menuName = "RaldeFen/Variables/Action Element Map Variable", order = 0)]
    public class ActionElementMapVariable : Variable<ActionElementMap>
    {
    }
}

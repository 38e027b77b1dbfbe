/*
 * Generic ScriptableObject that holds one value for assets to share. SetValue assigns either a raw
 * value or another variable's Value as read at call time.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    public abstract class Variable<T> : ScriptableObject
    {
        public T Value = default(T);

        public void SetValue(T value)
        {
            Value = value;
        }

        public void SetValue(Variable<T> value)
        {
            Value = value.Value;
        }

        [Multiline]
        public string DeveloperDescription = "";
    }
}

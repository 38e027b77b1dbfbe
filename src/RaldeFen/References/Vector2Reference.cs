/*
 * Lets a field hold either an inline Vector2 or a shared Vector2Variable. UseConstant chooses
 * which one Value and the implicit conversion use.
 */
using RaldeFen.Variables;
using System;
using UnityEngine;

namespace RaldeFen.References
{
    [Serializable]
    public class Vector2Reference
    {
        public bool UseConstant = false;
        public Vector2 ConstantValue;
        public Vector2Variable Variable;

        public Vector2Reference() { }
        /// <summary>
        /// Passing a vector switches to constant mode; the parameterless form relies on Variable
        /// being assigned.
        /// </summary>
        public Vector2Reference(Vector2 t)
        {
            UseConstant = true;
            ConstantValue = t;
        }

        public UnityEngine.Vector2 Value
        {
            get
            {
                if (UseConstant)
                {
                    // Vector2 is a struct, so callers get a copy; setting its x or y changes
                    // nothing stored here.
                    return ConstantValue;
                }

                return Variable.Value;
            }
            set
            {
                if (UseConstant)
                {
                    ConstantValue = value;
                    return;
                }

                Variable.SetValue(value);
            }
        }

        public static implicit operator UnityEngine.Vector2(Vector2Reference reference)
        {
            return reference.Value;
        }
    }
}

/*
 * Lets a field hold either an inline Vector3 or a shared Vector3Variable. UseConstant chooses
 * which one Value and the implicit conversion use.
 */
using RaldeFen.Variables;
using System;
using UnityEngine;

namespace RaldeFen.References
{
    [Serializable]
    public class Vector3Reference
    {
        public bool UseConstant = false;
        public Vector3 ConstantValue;
        public Vector3Variable Variable;

        public Vector3Reference() { }
        /// <summary>
        /// Passing a vector switches to constant mode; the parameterless form relies on Variable
        /// being assigned.
        /// </summary>
        public Vector3Reference(Vector3 t)
        {
            UseConstant = true;
            ConstantValue = t;
        }

        public UnityEngine.Vector3 Value
        {
            get
            {
                if (UseConstant)
                {
                    // Vector3 is a struct, so callers get a copy; assign a whole vector to Value
                    // to change it.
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

        public static implicit operator UnityEngine.Vector3(Vector3Reference reference)
        {
            return reference.Value;
        }
    }
}

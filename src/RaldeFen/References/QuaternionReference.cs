/*
 * Lets a field hold either an inline Quaternion or a shared QuaternionVariable. UseConstant
 * chooses which one Value and the implicit conversion use.
 */
using RaldeFen.Variables;
using System;
using UnityEngine;

namespace RaldeFen.References
{
    [Serializable]
    public class QuaternionReference
    {
        public bool UseConstant = false;
        public Quaternion ConstantValue;
        public QuaternionVariable Variable;

        public QuaternionReference() { }
        /// <summary>
        /// Passing a rotation switches to constant mode; the parameterless form relies on Variable
        /// being assigned.
        /// </summary>
        public QuaternionReference(Quaternion t)
        {
            UseConstant = true;
            ConstantValue = t;
        }

        public UnityEngine.Quaternion Value
        {
            get
            {
                if (UseConstant)
                {
                    // Quaternion is a struct, so callers get a copy; changing it does nothing
                    // until it is assigned back to Value.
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

        public static implicit operator UnityEngine.Quaternion(QuaternionReference reference)
        {
            return reference.Value;
        }
    }
}

/*
 * Lets a field hold either an inline Transform or a shared TransformVariable. UseConstant chooses
 * which one Value and the implicit conversion read and write.
 */
using RaldeFen.Variables;
using System;
using UnityEngine;

namespace RaldeFen.References
{
    [Serializable]
    public class TransformReference
    {
        public bool UseConstant = false;
        public Transform ConstantValue;
        public TransformVariable Variable;

        /// <summary>
        /// The parameterless form uses variable mode, so Variable must be assigned before Value is
        /// used.
        /// </summary>
        public TransformReference() { }
        public TransformReference(Transform t)
        {
            UseConstant = true;
            ConstantValue = t;
        }

        public UnityEngine.Transform Value
        {
            get
            {
                if (UseConstant)
                {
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

                // In variable mode, writes go through Variable.SetValue instead of being stored in
                // this object.
                Variable.SetValue(value);
            }
        }

        public static implicit operator UnityEngine.Transform(TransformReference reference)
        {
            return reference.Value;
        }
    }
}

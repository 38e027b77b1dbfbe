/*
 * Lets a field hold either an inline Animator or a shared AnimatorVariable. UseConstant chooses
 * which one Value and the implicit conversion read and write.
 */
using RaldeFen.Variables;
using System;
using UnityEngine;

namespace RaldeFen.References
{
    [Serializable]
    public class AnimatorReference
    {
        public bool UseConstant = false;
        public Animator ConstantValue;
        public AnimatorVariable Variable;

        /// <summary>
        /// The parameterless form uses variable mode, so Variable must be assigned before Value is
        /// read or written.
        /// </summary>
        public AnimatorReference() { }
        public AnimatorReference(Animator a)
        {
            UseConstant = true;
            ConstantValue = a;
        }

        public UnityEngine.Animator Value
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

        public static implicit operator UnityEngine.Animator(AnimatorReference reference)
        {
            return reference.Value;
        }
    }
}

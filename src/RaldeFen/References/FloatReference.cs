/*
 * Lets a serialized float field hold either an inline constant or a shared FloatVariable asset;
 * UseConstant decides which one Value reads and writes.
 */
using RaldeFen.Variables;
using System;

namespace RaldeFen.References
{
    [Serializable]
    public class FloatReference
    {
        public bool UseConstant = false;
        public float ConstantValue;
        public FloatVariable Variable;

        public float Value
        {
            get
            {
                if (UseConstant)
                {
                    return ConstantValue;
                }

                // With UseConstant false, Variable must be assigned or this access throws.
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
    }
}

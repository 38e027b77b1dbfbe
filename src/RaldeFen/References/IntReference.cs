/*
 * Lets a serialized int field hold either an inline constant or a shared IntVariable asset, with
 * UseConstant choosing what Value reads and writes.
 */
using RaldeFen.Variables;
using System;

namespace RaldeFen.References
{
    [Serializable]
    public class IntReference
    {
        public bool UseConstant = false;
        public int ConstantValue;
        public IntVariable Variable;

        public int Value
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

                // Writes go to the asset through SetValue and leave ConstantValue untouched.
                Variable.SetValue(value);
            }
        }
    }
}

/*
 * Lets a serialized string field hold either an inline constant or a shared StringVariable asset;
 * UseConstant selects the side Value uses.
 */
using RaldeFen.Variables;
using System;

namespace RaldeFen.References
{
    [Serializable]
    public class StringReference
    {
        public bool UseConstant = false;
        public string ConstantValue;
        public StringVariable Variable;

        public string Value
        {
            get
            {
                if (UseConstant)
                {
                    return ConstantValue;
                }

                // Variable must be assigned whenever UseConstant is false, since nothing here
                // checks it for null.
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

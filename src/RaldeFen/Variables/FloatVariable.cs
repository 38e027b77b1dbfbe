/*
 * Float asset; Add increases Value by a number, or by another variable's Value as read at call
 * time.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "FloatVariable", menuName = "RaldeFen/Variables/Float Variable", order = 0)]
    public class FloatVariable : NumericVariable<float>
    {
        public override void Add(float amount)
        {
            Value += amount;
        }

        public override void Add(Variable<float> amount)
        {
            Value += amount.Value;
        }
    }
}

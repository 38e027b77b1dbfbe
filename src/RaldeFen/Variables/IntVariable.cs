/*
 * Int asset; Add increases Value by a number, or by another variable's Value as read at call time.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "IntVariable", menuName = "RaldeFen/Variables/Int Variable", order = 0)]
    public class IntVariable : NumericVariable<int>
    {
        public override void Add(int amount)
        {
            Value += amount;
        }

        public override void Add(Variable<int> amount)
        {
            Value += amount.Value;
        }
    }
}

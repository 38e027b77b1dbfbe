/*
 * Base for variable assets whose value type supports adding; subclasses supply the arithmetic.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    public abstract class NumericVariable<T> : Variable<T>
    {
        public abstract void Add(T amount);
        public abstract void Add(Variable<T> amount);
    }
}

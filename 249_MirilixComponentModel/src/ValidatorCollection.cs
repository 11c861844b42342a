/*
 * Combines several validators into one. It runs them in array order, stops at the first failure
 * and reports that validator's error.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.ComponentModel
{
    public class ValidatorCollection<T> : IValidator<T>, IEnumerable<IValidator<T>>
    {
        public ValidatorCollection(params IValidator<T>[] pValidators)
        {
            if (pValidators == null)
            {
                throw new ArgumentNullException(nameof(pValidators));
            }

            // The array is kept as given, so later changes to an array the caller passed in change
            // what is validated.
            Validators = pValidators;
        }

        public IValidator<T>[] Validators { get; }

        public virtual bool TryValidate(T pValue, out string pError)
        {
            foreach (var validator in Validators)
            {
                if (!validator.TryValidate(pValue, out pError))
                {
                    return false;
                }
            }

            // Reached when nothing failed, including for an empty collection, which accepts every
            // value.
            pError = null;
            return true;
        }

        public IEnumerator<IValidator<T>> GetEnumerator()
        {
            return ((IEnumerable<IValidator<T>>)Validators).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Validators.GetEnumerator();
        }
    }
}

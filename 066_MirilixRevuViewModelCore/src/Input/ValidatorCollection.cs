/*
 * Combines several validators into one, running them in array order and returning the first
 * failure's message. An empty collection accepts every value. The collection can also be
 * enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class ValidatorCollection<T> : IValidator<T>, IEnumerable<IValidator<T>>
    {
        public ValidatorCollection(params IValidator<T>[] pValidators)
        {
            if (pValidators == null)
            {
                throw new ArgumentNullException("pValidators");
            }

            // The array is kept as passed, not copied, so later changes to its elements change
            // validation.
            this.Validators = pValidators;
        }

        public IValidator<T>[] Validators { get; }

        public virtual bool TryValidate(T pValue, out string pError)
        {
            foreach (var validator in this.Validators)
            {
                // This stops at the first failure, so order decides which error is shown: with
                // StringLengthValidator(1, 5) first, "abcdef!" reports the length rule.
                if (validator.TryValidate(pValue, out pError) == false)
                {
                    return false;
                }
            }

            pError = null;
            return true;
        }

        public IEnumerator<IValidator<T>> GetEnumerator()
        {
            return (this.Validators as IEnumerable<IValidator<T>>).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Validators.GetEnumerator();
        }
    }
}

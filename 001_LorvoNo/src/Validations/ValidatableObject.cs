/*
 * Wraps a bindable value with a list of rules and exposes the messages of the rules it fails.
 * Value, Errors and IsValid raise change notifications, so views can bind to them. Setting Value
 * does not validate, so Validate must be called to refresh Errors and IsValid.
 */
using LorvoNo.ViewModels.Base;

using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Validations
{
    public class ValidatableObject<T> : ExtendedBindableObject, IValidity
    {
        private readonly List<IValidationRule<T>> _validations;
        private List<string> _errors;
        private T _value;
        private bool _isValid;

        public List<IValidationRule<T>> Validations => _validations;
        public List<string> Errors

        {
            get
            {
                return _errors;
            }

            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
                RaisePropertyChanged(() => Value);
            }
        }
        public bool IsValid
        {
            get
            {
                return this._isValid;
            }
            set
            {
                this._isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public ValidatableObject()
        {
            // A new object counts as valid until Validate runs.
            this._isValid = true;
            this._errors = new List<string>();
            this._validations = new List<IValidationRule<T>>();
        }

        /// <summary>
        /// Checks each rule once against the current value and collects the messages of the rules
        /// that fail. For example, with two rules of which only one fails, Errors gets one message
        /// and IsValid becomes false. With an empty rule list the object stays valid.
        /// </summary>
        public bool Validate()
        {
            this.Errors.Clear();

            IEnumerable<string> errors = this._validations.Where(v => !v.Check(this.Value))
                                    .Select(v => v.ValidationMessage);

            this.Errors = errors.ToList();
            this.IsValid = !this.Errors.Any();

            return this.IsValid;
        }
    }
}

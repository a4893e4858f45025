/*
 * Lets subclasses raise property change notifications from a lambda such as () => IsBusy instead
 * of a string. The name sent is taken from the member the expression refers to.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace LorvoNo.ViewModels.Base
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression memberExpression;
            var lambdaExpression = (LambdaExpression)expression;

            // A conversion node wraps the member access when the lambda's type differs from the
            // property's type, such as a value boxed to object. A body that is not a member access
            // throws InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambdaExpression.Body;
            }

            return memberExpression.Member;
        }
    }
}

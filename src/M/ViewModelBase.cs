/*
 * Stores property values keyed by the MemberInfo named in a lambda such as () => CanGoNext, and
 * raises PropertyChanged with that member's name when a set stores a new value.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace SVIUpdate.M
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private Dictionary<MemberInfo, object> storage;

		protected ViewModelBase()
		{
			// An empty handler lets PropertyChanged be invoked without a null check.
			this.PropertyChanged += (sender, e) => { };
			this.storage = new Dictionary<MemberInfo, object>();
		}

		protected T GetValue<T>(Expression<Func<T>> expression)
		{
			var memberInfo = (expression.Body as MemberExpression).Member;
			if (!this.storage.ContainsKey(memberInfo))
			{
				// An unset property reads as default(T), e.g. false for bool.
				this.storage[memberInfo] = default(T);
			}

			return (T)this.storage[memberInfo];
		}

		protected void SetValue<T>(Expression<Func<T>> expression, T value)
		{
			var memberInfo = (expression.Body as MemberExpression).Member;
			// (object)value boxes, so for value types the reference comparison differs on every
			// set and the event fires each time; reference types compare by identity.
			if (!this.storage.ContainsKey(memberInfo) || (object)value != this.storage[memberInfo])
			{
				this.storage[memberInfo] = value;
				this.OnPropertyChanged(expression);
			}
		}

		protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(GetPropertyName<T>(expression)));
		}

		protected static string GetPropertyName<T>(Expression<Func<T>> expression)
		{
			// The body must be a member access; any other lambda makes the as-cast null and
			// throws.
			return (expression.Body as MemberExpression).Member.Name;
		}
	}
}

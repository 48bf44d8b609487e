using System;
using System.Linq.Expressions;
using System.Reflection;

namespace MILATIA.WPF.Common.MVVM
{
	/// <summary>
	/// Reads the name of a property from a lambda such as <c>() => Name</c>.
	/// </summary>
	public static class PropertySupport
	{
		public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			if (propertyExpression == null)
				throw new ArgumentNullException(nameof(propertyExpression));

			var memberExpression = propertyExpression.Body as MemberExpression;
			var property = memberExpression?.Member as PropertyInfo;
			if (property == null)
				throw new ArgumentException("The expression is not a property access.", nameof(propertyExpression));

			return property.Name;
		}
	}
}

/*
 * Attribute that carries one settable string, given when it is constructed.
 */
using System;

namespace MILATIA.WPF.Common.Attribute
{
	public class UniqueIdentifierAttribute : System.Attribute
	{
		public UniqueIdentifierAttribute(string value)
		{
			Value = value;
		}

		public string Value
		{
			get;
			set;
		}
	}
}

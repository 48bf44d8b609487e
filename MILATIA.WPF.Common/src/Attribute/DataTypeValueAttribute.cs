/*
 * Marks a class, or single properties, for DefaultValueDescriptor's property index table.
 */
using System;

namespace MILATIA.WPF.Common.Attribute
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class DataTypeValueAttribute : System.Attribute
	{

	}
}

/*
 * Empty marker attribute; with no AttributeUsage it may be placed on any target.
 */
using System;

namespace MILATIA.WPF.Common.Attribute
{
	public class IgnoreExportAttribute : System.Attribute
	{

	}
}

/*
 * The common base for settings, with an Id and a display label id.
 */
using System;

namespace Next.Shell.Common.Settings.Models
{
	public interface ISettings : IDisposable
	{
		string Id { get; set; }
		int DisplayLabelId { get; set; }
	}
}

/*
 * Declares four logging levels, each taking a message and an optional exception that defaults to
 * null.
 */
using System;

namespace Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces
{
	public interface IManageLog
	{
		void Info(string message, Exception exception = null);
		void Warning(string message, Exception exception = null);
		void Error(string message, Exception exception = null);
		void Debug(string message, Exception exception = null);
	}
}

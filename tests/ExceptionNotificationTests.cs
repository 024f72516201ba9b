/*
 * Checks that ExceptionNotification's Flag follows its Exception. A non-null exception raises the
 * flag, and setting null or calling Clear lowers it; Clear also empties Exception.
 */
using System;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class ExceptionNotificationTests
	{
		[Fact]
		public void SettingAnExceptionRaisesFlagAndNullOrClearLowersIt()
		{
			ExceptionNotification notification = new ExceptionNotification();
			Assert.False(notification.Flag);
			notification.Exception = new InvalidOperationException();
			Assert.True(notification.Flag);
			notification.Exception = null;
			Assert.False(notification.Flag);
			notification.Exception = new InvalidOperationException();
			notification.Clear();
			Assert.False(notification.Flag);
			Assert.Null(notification.Exception);
		}
	}
}

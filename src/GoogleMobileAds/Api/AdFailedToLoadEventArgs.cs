/*
 * Event data for an ad load failure, carrying only a message string.
 */
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
 	}
}

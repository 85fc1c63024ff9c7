/*
 * Shows elapsed time on a TextMesh, using the bound property text as a string.Format pattern with
 * hours, minutes, seconds and milliseconds as arguments 0 to 3. Timing restarts when the SDK's
 * current step ID changes and is zeroed by the SDK's pre-step event when a next step exists, with
 * the starting fields added as an offset.
 */
using UnityEngine;
using System.Diagnostics;

namespace Scope
{
	public class StopWatch3DBinding : StringBinding<TextMesh>
	{
		/// <summary>
		/// Starts at -1 so the first current step whose ID differs starts timing.
		/// </summary>
		int previousStepID = -1;
		Stopwatch stopwatch = new Stopwatch();
		public int StartingHours;
		public int StartingMinutes;
		public int StartingSeconds;
		System.TimeSpan ElapsedTime;

		private string format;

		private const int minutesPerHour = 60;
		private const int secondsPerMinute = 60;
		private const int millisPerSecond = 1000;

		public override void SetValue(string value)
		{
			format = value;
			InitializeStopWatch();

			// Example: 90 seconds elapsed with StartingMinutes 5 gives 6 minutes 30 seconds.
			ElapsedTime = stopwatch.Elapsed.Add(new System.TimeSpan(StartingHours, StartingMinutes, StartingSeconds));
			SetStopWatchValue();
		}

		void SetStopWatchValue()
		{
			try
			{
				this.Target.text = string.Format(format, GetHours(), GetMinutes(), GetSeconds(), ElapsedTime.Milliseconds);
			}
			catch (System.FormatException)
			{
				UnityEngine.Debug.LogWarning("Invalid string format! Please use a format like {0:00}:{1:00}:{2:00}:{3:000}");
			}
		}

		void InitializeStopWatch()
		{
			if (ScopeSDK.sdk != null && ScopeSDK.sdk.scopeFlow != null && ScopeSDK.sdk.scopeFlow.HasCurrentStep && ScopeSDK.sdk.scopeFlow.CurrentStep.ID != previousStepID)
			{
				ResetStopWatch();
				stopwatch.Start();
				// Subscribes only when a next step exists; ResetStopWatch removed any earlier
				// subscription just before.
				if (ScopeSDK.sdk.scopeFlow.PeekNext() != null)
				{
					ScopeSDK.sdk.PreStepProcessing += Sdk_PreStepProcessing;
				}
				previousStepID = ScopeSDK.sdk.scopeFlow.CurrentStep.ID;
			}
		}

		double GetHours()
		{
			double hours = ElapsedTime.Hours;
			if (HasFractionalTime(TimeQuantity.Hours))
			{
				// Example: 1 h 30 min gives 1.5 when the hour placeholder's format has a decimal
				// point, otherwise 1; TimeSpan.Hours excludes whole days, so 25 hours shows as 1.
				hours = hours + (ElapsedTime.Minutes / (double)minutesPerHour) +
						(ElapsedTime.Seconds / ((double)minutesPerHour * secondsPerMinute)) +
						(ElapsedTime.Milliseconds / ((double)minutesPerHour * secondsPerMinute * millisPerSecond));
			}
			return hours;
		}

		double GetMinutes()
		{
			double minutes = ElapsedTime.Minutes;
			if (HasFractionalTime(TimeQuantity.Minutes))
			{
				minutes = minutes + (ElapsedTime.Seconds / (double)secondsPerMinute) + (ElapsedTime.Milliseconds / ((double)secondsPerMinute * millisPerSecond));
			}
			return minutes;
		}

		double GetSeconds()
		{
			double seconds = ElapsedTime.Seconds;
			if (HasFractionalTime(TimeQuantity.Seconds))
			{
				seconds = seconds + ((double)ElapsedTime.Milliseconds / millisPerSecond);
			}
			return seconds;
		}

		bool HasFractionalTime(TimeQuantity timetype)
		{
			// Takes the text from "N:" to the next "}", where N is the enum's integer value, and
			// treats a "." in it as a request for a fractional value.
			int startIndex = format.IndexOf((int)timetype + ":");
			if (startIndex >= 0)
			{
				int endIndex = format.IndexOf("}", startIndex);
				string firstFormat = format.Substring(startIndex, endIndex - startIndex);
				return firstFormat.Contains(".");
			}
			return false;
		}

		public void OnDestroy()
		{
			stopwatch.Stop();
			ResetStopWatch();
		}

		void Sdk_PreStepProcessing(object source, System.EventArgs args)
		{
			ResetStopWatch();
		}

		/// <summary>
		/// Stopwatch.Reset also stops it, so the display shows only the starting offset until a new
		/// step ID restarts timing.
		/// </summary>
		void ResetStopWatch()
		{
			stopwatch.Reset();
			if (ScopeSDK.sdk != null)
			{
				ScopeSDK.sdk.PreStepProcessing -= Sdk_PreStepProcessing;
			}
		}

		void OnApplicationQuit()
		{
			stopwatch.Stop();
		}
	}
}

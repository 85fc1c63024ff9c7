using Scope.Requests;

namespace Scope.Core
{
	/// <summary>
	/// Exception for failing location requests, to convert API error measages into SDK exceptions.
	/// </summary>
	public class LocationRequestException : ServiceException
	{
		/// <summary>
		/// Gets the <see cref="LocationData.ResponseType"/> of this exception
		/// </summary>
		public LocationData.ResponseType ResponseType { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="LocationRequestException"/> class
		/// </summary>
		/// <param name="responseType">The response type from the API</param>
		/// <param name="message">The message from the API</param>
		/// <param name="errorCode">The error code from the API</param>
		public LocationRequestException(LocationData.ResponseType responseType, string message, string errorCode)
			: base(message, errorCode)
		{
			ResponseType = responseType;
		}
	}
}

/*
 * Asks Unity's location service for one reading and reports through LocationResponse whether it
 * succeeded, was disabled by the user, failed or timed out. Execute starts the service, waits for
 * it, and stops it again before returning.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.Requests {
    public class LocationData {
        public enum ResponseType {
            OK,
            LocationDataDisabled,
            TimeOut,
            Failed
        }

        public class LocationResponse {
            public LocationInfo location;
            public ResponseType response = ResponseType.Failed;
        }

        public async Task<LocationResponse> Execute() {            
            var response = new LocationResponse();
            // Returns before Start, so the service is never started when the user has disabled
            // location.
            if (!Input.location.isEnabledByUser){                
                Debug.LogWarning("Location data is not enabled! Cannot report location data.");                
                response.response = ResponseType.LocationDataDisabled;
                return response;
            }
            Input.location.Start();

            // Polls at most 20 times with one-second delays, so the wait lasts about 20 seconds.
            int maxWait = 20;

            while(Input.location.status == LocationServiceStatus.Initializing && maxWait > 0){
                await Task.Delay(1000);
                maxWait--;
            }

            if(Input.location.status == LocationServiceStatus.Failed) {
                Debug.LogWarning("Unable to determine device location");
                response.response = ResponseType.Failed;
            } else {
                // Any status other than Failed counts as OK unless all 20 waits were used up.
                if(maxWait < 1) {
                    response.response = ResponseType.TimeOut;
                    Debug.LogWarning("Timed out");
                } else {
                    response.response = ResponseType.OK;
                    response.location = Input.location.lastData;
                }
            }
            Input.location.Stop();
            return response;
        }
    }
}

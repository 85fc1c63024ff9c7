/*
 * Uploads one image as the form field "photo[image]" to the photos endpoint for a company and
 * returns the new photo's id paired with its file name. The content type comes from the file
 * name's ending, and the server's reply JSON supplies the id.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Scope.Requests {
    public class PhotoUpload : Upload<PhotoIdentifier> {
        public PhotoUpload(Core.IUser user, byte[] data, string filename, Core.ICompany company) : base(user, GetURL(company, user), "photo[image]", data, filename, MimeType(filename)) {}
        
        private static string GetURL(Core.ICompany company, Core.IUser user) {
            string AuthToken = user.AuthToken;
            // The company permalink and the user's auth token go in the query string, so the URL
            // depends on both at construction.
            string uploadURL = URLFormatHelpers.URLFormat("/api/v2/photos/?company={0}&user_token={1}", company.Permalink, AuthToken);
            return Endpoints.API_URL + uploadURL;
        }
        /// <summary>
        /// Only the end of the name counts, and case matters: "a.png" gives image/png, "a.jpeg" or
        /// "a.jpg" gives image/jpg, and anything else, such as "a.PNG", gives application/octet-stream,
        /// which the server refuses with the upload error.
        /// </summary>
        private static string MimeType(string filename) {
            string mimeType = "application/octet-stream";
            // No dot is required: the patterns only test the final letters, so "xpng" also counts
            // as PNG.
            if(Regex.IsMatch(filename, @"png\Z")) {
                mimeType = "image/png";
            } else if(Regex.IsMatch(filename, @"jpe?g\Z")) {
                mimeType = "image/jpg";
            }
            return mimeType;
        }

        public override Error CustomHandleError(byte[] data, System.Net.HttpStatusCode statusCode) {
            // Only the photo upload error code gets its own type; every other code becomes a plain
            // Error.
            switch(Error.ParseErrorCode(data)) {
                case PhotoUploadError.ERROR_CODE:
                    return new PhotoUploadError(data, statusCode);
                default:
                    return new Error(data, statusCode);
            }
        }

        protected override Task<PhotoIdentifier> HandleResponse(byte[] data) {
            var responseData = JObject.Parse(System.Text.Encoding.UTF8.GetString(data));
            // The reply must hold an integer "id", which is paired with the first stored file
            // name.
            return Task.FromResult(new PhotoIdentifier(responseData["id"].Value<int>(), fileNames[0]));
        }

        public class PhotoUploadError : Error {
            public const string ERROR_CODE = "422.14";

            public override string ErrorCode => ERROR_CODE;
            public override string Message => "Error uploading screenshot";
            
            public PhotoUploadError(byte[] data, System.Net.HttpStatusCode statusCode) {}
        }
    }
}

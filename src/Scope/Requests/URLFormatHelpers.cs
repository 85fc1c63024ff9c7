/*
 * Escapes every argument with UnityWebRequest.EscapeURL, overwriting the args array in place, then
 * inserts them with string.Format.
 */
using UnityEngine.Networking;

namespace Scope.Requests
{
    public static class URLFormatHelpers
    {
        public static string URLFormat(string format, params object[] args)
        {
            for (int i = 0; i < args.Length; i++)
                args[i] = UnityWebRequest.EscapeURL(args[i].ToString());
            return string.Format(format, args);
        }
    }
}

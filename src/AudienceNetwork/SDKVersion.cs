/*
 * Reports the bundled Audience Network SDK build as a fixed string.
 */
#define ENABLE_LOGS

using UnityEngine;

namespace AudienceNetwork
{
    public class SdkVersion
    {
        public static string Build
        {
            get
                      {
                return "4.17.0";
            }
        }
    }
}

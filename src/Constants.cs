/*
 * Holds the client ID and client secret as compile-time string constants.
 */
namespace GoonCam
{
    class Constants
    {
        public const string CLIENT_ID = "YOUR_CLIENT_ID";
        public const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
    }
}

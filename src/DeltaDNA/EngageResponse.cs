/*
 * Delegate type taking a response string, an integer status code and an error string.
 */
namespace DeltaDNA
{
    public delegate void EngageResponse(string response, int statusCode, string error);
}

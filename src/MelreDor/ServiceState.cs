/*
 * Service load states: Unknown, Loading, Complete or Error, numbered zero to three.
 */
namespace MelreDor
{
    public enum ServiceState
    {
        Unknown,
        Loading,
        Complete,
        Error
    }
}
